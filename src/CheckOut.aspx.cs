/*
 * Shows the shopping cart held in session as two paged lists, stock items and services, and lets
 * the visitor remove entries, change quantities or open an entry's detail page. The cart is an
 * ArrayList of strings in the form "id|type|qty", where type is "I" for a stock item or "S" for a
 * service. BindList splits these into two ID lists, loads the matching rows and pages each list
 * six rows at a time, keeping each list's page index in session. Each row's bind handler reads the
 * cart again for its quantity, shows the line price and picks a photo. The command handlers edit
 * the cart and the session running total, call the master page's UpdateTotal, then redirect back
 * here so the next request is a fresh load that rebinds from page one.
 */
using System;
using System.Data;
using System.Configuration;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Web.Hosting;

using System.Web.Mail;
using System.Xml.Xsl;
using System.IO;

using Bralafen.DAL;
using SubSonic;

/// <summary>
/// No state is kept in fields between requests; the cart, the running total, both page indexes and
/// the first-bind flag all live in Session.
/// </summary>
public class Cart_CheckOut : System.Web.UI.Page
{
    /// <summary>
    /// These controls are declared by the page markup. Products and Services are the tab buttons
    /// whose IDs must match the itemtabs names, and the two DataLists raise the command and bind
    /// events handled below.
    /// </summary>
    protected LinkButton Products;
    protected LinkButton Services;
    protected LinkButton CheckOut;
    protected DataList rptProducts;
    protected LinkButton lbPrev;
    protected Label lblPage;
    protected LinkButton lbNext;
    protected View ProductsView;
    protected DataList rptServices;
    protected LinkButton lbPrev2;
    protected Label lblPage2;
    protected LinkButton lbNext2;
    protected View ServicesView;
    protected MultiView mltSearch;
    protected UpdatePanel udpSearch;
    protected View ItemView;
    protected MultiView mltReults;

    /// <summary>
    /// Gives typed access to the request's profile by casting Context.Profile.
    /// </summary>
    protected ProfileCommon Profile
    {
        get
        {
            return (ProfileCommon)this.Context.Profile;
        }
    }

    protected HttpApplication ApplicationInstance
    {
        get
        {
            return this.Context.ApplicationInstance;
        }
    }



    /// <summary>
    /// Rebinds both lists from the session cart. It is called on the first, non-postback load and
    /// after each paging click; other postbacks rely on view state. When there is no cart in
    /// session, both lists show "No records returned" and their pager buttons are hidden.
    /// </summary>
    private void BindList()
    {

        mltReults.SetActiveView(ItemView);

        // With ?ID=S the Services tab and view are selected. Without it the active search view is
        // left as it is, so the service quantity handler redirects with ?ID=S to come back to that
        // tab.
        if (Request.QueryString["ID"] == "S")
        {
            ClearItemTabs();
            mltSearch.SetActiveView(ServicesView);
            Services.CssClass = "selectedtab";
        }

        // "first" is true only on the first bind after a non-postback load; it sends both lists
        // back to their first page.
        bool First = Convert.ToBoolean(Session["first"]);
        Query qry = new Query(StockItem.Schema);
        Query qry2 = new Query(Service.Schema);
        
        // Each cart entry is an "id|type|qty" string. A null value means nothing has been added
        // yet.
        System.Collections.ArrayList alShoppingCart = (System.Collections.ArrayList)Session["ShoppingCart"];
        if (alShoppingCart != null)
        {
            System.Collections.ArrayList alitemArr = new System.Collections.ArrayList();
            System.Collections.ArrayList alserviceArr = new System.Collections.ArrayList();
            foreach (string strItem in alShoppingCart)
            {
                string[] strIdSplit;
                strIdSplit = strItem.Split('|');
                if (strIdSplit[1] == "I")
                {
                    alitemArr.Add(strIdSplit[0]);
                }
                else if (strIdSplit[1] == "S")
                {
                    alserviceArr.Add(strIdSplit[0]);
                }
            }
            // Items and services are fetched with an IN on the collected IDs, so the list order
            // follows the query result, not the order of the cart.
            qry.IN("ItemId", alitemArr);
            StockItemController sc = new StockItemController();
            StockItemCollection _qResults = sc.FetchByQuery(qry);

            DataTable tblProducts = _qResults.ToDataTable();

            qry2.IN("ServiceId", alserviceArr);

            ServiceController sc2 = new ServiceController();
            ServiceCollection _qResults2 = sc2.FetchByQuery(qry2);
            DataTable tblServices = _qResults2.ToDataTable();

            //Products Paging

            PagedDataSource Prod = new PagedDataSource();

            Prod.AllowPaging = true;
            Prod.DataSource = tblProducts.DefaultView;
            // Count is the number of rows in the view. With zero rows the pager is hidden instead
            // of bound.
            if (Prod.Count != 0)
            {
                Prod.PageSize = 6;
                // Example: 14 products at 6 per page give a PageCount of 3. Index 2 shows rows 12
                // and 13 with "Page 3 of 3", and lbNext is disabled.
                if (Session["currentPage"] == null || First)
                {
                    Session["currentPage"] = 0;
                }
                // Between fresh loads the prev/next buttons, disabled at either end, keep the
                // stored index within range.
                Prod.CurrentPageIndex = (int)Session["currentPage"];
                rptProducts.DataSource = Prod;
                rptProducts.DataBind();

                lbNext.Enabled = !Prod.IsLastPage;
                lbPrev.Enabled = !Prod.IsFirstPage;

                int CurrentPageNumber = Prod.CurrentPageIndex + 1;

                lblPage.Text = "Page " + CurrentPageNumber + " of " + Prod.PageCount;
                // Clearing the flag lets later paging clicks keep the stored index. It is cleared
                // here and in the services branch, and only when that list has rows.
                Session["first"] = false;
            }
            else
            {
                lbNext.Visible = false;
                lbPrev.Visible = false;
                lblPage.Text = "No records returned";
            }

            //Services Paging

            PagedDataSource Serv = new PagedDataSource();

            Serv.AllowPaging = true;
            Serv.DataSource = tblServices.DefaultView;
            if (Serv.Count != 0)
            {
                Serv.PageSize = 6;
                // The services page index is kept separately in currentPage2, so paging one list
                // leaves the other where it is.
                if (Session["currentPage2"] == null || First)
                {
                    Session["currentPage2"] = 0;
                }
                Serv.CurrentPageIndex = (int)Session["currentPage2"];
                rptServices.DataSource = Serv;
                rptServices.DataBind();

                lbNext2.Enabled = !Serv.IsLastPage;
                lbPrev2.Enabled = !Serv.IsFirstPage;

                int CurrentPageNumber = Serv.CurrentPageIndex + 1;

                lblPage2.Text = "Page " + CurrentPageNumber + " of " + Serv.PageCount;
                Session["first"] = false;

            }
            else
            {
                lbNext2.Visible = false;
                lbPrev2.Visible = false;
                lblPage2.Text = "No records returned";
            }


        }
        else
        {
            lbNext.Visible = false;
            lbPrev.Visible = false;
            lblPage.Text = "No records returned";

            lbNext2.Visible = false;
            lbPrev2.Visible = false;
            lblPage2.Text = "No records returned";
        }
    }


    /// <summary>
    /// Each paging handler moves its list's stored index by one and rebinds. They cast the session
    /// value to int, so they rely on BindList having stored one, which it does on the first load
    /// when that list has rows.
    /// </summary>
    protected void lbPrev_Click(object sender, EventArgs e)
    {
        Session["currentPage"] = (int)Session["currentPage"] - 1; BindList();
    }
    protected void lbNext_Click(object sender, EventArgs e)
    {
        Session["currentPage"] = (int)Session["currentPage"] + 1;
        BindList();


    }
    protected void lbServPrev_Click(object sender, EventArgs e)
    {
        Session["currentPage2"] = (int)Session["currentPage2"] - 1;
        BindList();
    }
    protected void lbServNext_Click(object sender, EventArgs e)
    {
        Session["currentPage2"] = (int)Session["currentPage2"] + 1;
        BindList();
    }

    /// <summary>
    /// Only a fresh request sets the first flag and binds. Every handler that edits the cart ends
    /// with a redirect to this page, which arrives here as a non-postback and so resets both lists
    /// to their first page.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {


        if (!Page.IsPostBack)
        {
            Session["first"] = true;
            BindList();

            
        }
    }

    /// <summary>
    /// The names must equal the IDs of the tab LinkButtons inside ItemView. ClearItemTabs finds
    /// each one by name, and a name with no matching control makes the lookup return null and the
    /// CssClass assignment throw.
    /// </summary>
    public enum itemtabs
    {
        Products, Services
    }
    /// <summary>
    /// Resets every tab to "unselectedtab" so the caller can then mark one as "selectedtab".
    /// </summary>
    private void ClearItemTabs()
    {
        foreach (string name in Enum.GetNames(typeof(itemtabs)))
        {
            LinkButton linkButton = (LinkButton)ItemView.FindControl(name);
            linkButton.CssClass = "unselectedtab";
        }
    }

    /// <summary>
    /// Handles a tab click. The clicked button's CommandArgument must be the ID of a View inside
    /// ItemView, which then becomes mltSearch's active view. The old highlighting is cleared before
    /// the clicked tab is marked.
    /// </summary>
    protected void SwitchItemPanel(object sender, EventArgs e)
    {
        LinkButton linkButton = (LinkButton)sender;
        ClearItemTabs();
        View view = (View)ItemView.FindControl(linkButton.CommandArgument);
        mltSearch.SetActiveView(view);
        linkButton.CssClass = "selectedtab";
    }
    protected void imgbtnPhoto_Click(object sender, EventArgs e)
    {

    }
    protected void UpdateQty_Edit(object sender, EventArgs e)
    {

        System.Web.UI.Control ctl = Parent.FindControl("txtQuantity");

    }

    /// <summary>
    /// Sends the visitor to CheckPage.aspx in the same folder; the cart is not changed here.
    /// </summary>
    protected void btnCheckOutCart_Click(object sender, EventArgs e)
    {
        
      Response.Redirect("~/_Cart/CheckPage.aspx");

    }

    /// <summary>
    /// Handles row commands from the products list. CommandArgument holds the item ID and
    /// CommandName picks the action: deleteCart, photoClick or qtyCart. Any other name does
    /// nothing.
    /// </summary>
    protected void btnItemCart_Click(object sender, DataListCommandEventArgs e)
    {

        TextBox txtquantity = e.Item.FindControl("txtQuantity") as TextBox;


        if (e.CommandName == "deleteCart")
        {
            string itemid = e.CommandArgument.ToString();

            // int.Parse throws if the CommandArgument is not numeric.
            int itemidNo1 = int.Parse(itemid);

            StockItem stockItem1 = new StockItem(itemidNo1);
            decimal price;

            // A special price applies only when it is set, above zero, and today lies between
            // SpecialStart and SpecialEnd inclusive; on the day equal to SpecialEnd the special is
            // still used. Otherwise SellingPricePerUnit is used. The same rule appears in every
            // handler below.
            if ((stockItem1.SpecialPrice != null && stockItem1.SpecialPrice > 0) && (stockItem1.SpecialStart <= DateTime.Today && stockItem1.SpecialEnd >= DateTime.Today))
            {
                
                price = Convert.ToDecimal(stockItem1.SpecialPrice);
            }
            else
            {
                price = Convert.ToDecimal(stockItem1.SellingPricePerUnit);
            }
            
            
            string qtyC = "";

            ArrayList alShoppingCart = (ArrayList)Session["ShoppingCart"];

            // If more than one entry matches the ID, the quantity of the last one wins.
            foreach (string strItem in alShoppingCart)
            {
                string[] strIdQty;
                strIdQty = strItem.Split('|');
                if (strIdQty[1] == "I" && strIdQty[0] == itemid)
                {
                    qtyC = strIdQty[2];
                }
            }

            // An entry already gone from the cart, e.g. removed through an older copy of this
            // page, changes nothing.
            if (qtyC == "")
            {
                Response.Redirect("~/_Cart/CheckOut.aspx");
                return;
            }

            decimal qty = Convert.ToDecimal(qtyC);

            // The amount taken off the session total uses the price as read now. For example, a
            // price of 50 and a cart quantity of 3 take 150 off the total.
            decimal total = price * qty;

            if (Session["total"] == null)
            {
                Session["total"] = (decimal)0;
            }
            // A missing total starts at zero before the subtraction.
            Session["total"] = (decimal)Session["total"] - total;

            //Update Total
            page_Internet pI = (page_Internet)Master;
            // The master page is cast to page_Internet and its UpdateTotal is called after the
            // session total changes, so this page must run under that master or the cast throws.
            pI.UpdateTotal();


            // The entry is rebuilt from its parts so that ArrayList.Remove, which compares strings
            // by value, removes the first matching one.
            string itemString = itemid + "|I|" + qtyC;

            alShoppingCart.Remove(itemString);
            Session["ShoppingCart"] = alShoppingCart;
            Response.Redirect("~/_Cart/CheckOut.aspx");
        }
        else if (e.CommandName == "photoClick")
        {
            string itemid = e.CommandArgument.ToString();
            // The photo button opens the product page for this item ID.
            Response.Redirect("~/_Products/Product.aspx?ID=" + itemid);
        }
        else if (e.CommandName == "qtyCart")
        {
            string itemid = e.CommandArgument.ToString();

            int itemidNo = int.Parse(itemid);

            string qtyC = "";

            ArrayList alShoppingCart = (ArrayList)Session["ShoppingCart"];

            foreach (string strItem in alShoppingCart)
            {
                string[] strIdQty;
                strIdQty = strItem.Split('|');
                if (strIdQty[1] == "I" && strIdQty[0] == itemid)
                {
                    qtyC = strIdQty[2];
                }
            }

            if (qtyC == "")
            {
                Response.Redirect("~/_Cart/CheckOut.aspx");
                return;
            }

            StockItem stockItem = new StockItem(itemidNo);

            decimal price;
            if ((stockItem.SpecialPrice != null && stockItem.SpecialPrice > 0) && (stockItem.SpecialStart <= DateTime.Today && stockItem.SpecialEnd >= DateTime.Today))
            {
                price = Convert.ToDecimal(stockItem.SpecialPrice);
            }
            else
            {
                price = Convert.ToDecimal(stockItem.SellingPricePerUnit);
            }


            decimal qty = Convert.ToDecimal(qtyC);
            int parsedQty;
            // Non-numeric, zero or negative input leaves the cart and the total unchanged and just
            // reloads the page.
            if (!int.TryParse(txtquantity.Text, out parsedQty) || parsedQty < 1)
            {
                Response.Redirect("~/_Cart/CheckOut.aspx");
                return;
            }
            decimal inputQty = parsedQty;


            // The old line amount is subtracted and the new one added. For example, with a price
            // of 20, an old quantity of 2 and a new quantity of 5, the total drops by 40 and then
            // rises by 100, a net change of 60.
            decimal total =  price*inputQty;
            decimal totalminus = price*qty;

            if (Session["total"] == null)
            {
                Session["total"] = (decimal)0;
            }
            Session["total"] = (decimal)Session["total"] - totalminus;

            Session["total"] = (decimal)Session["total"] + total;

            //Update Total
            page_Internet pI = (page_Internet)Master;
            pI.UpdateTotal();


            // The old entry is removed and the new one appended at the end of the cart. The
            // displayed order is unaffected, because the lists come from the database query.
            string itemString = itemid + "|I|" + qtyC;
            alShoppingCart.Remove(itemString);
            itemString = itemid + "|I|" + parsedQty.ToString();
            alShoppingCart.Add(itemString);
            Session["ShoppingCart"] = alShoppingCart;
            
            Response.Redirect("~/_Cart/CheckOut.aspx");

        }
    }
    /// <summary>
    /// Handles the same commands as the products handler, but for services. Prices come from Price
    /// instead of SellingPricePerUnit, cart entries use type "S", and the photo click opens the
    /// service page.
    /// </summary>
    protected void btnAddCartServices_Click(object sender, DataListCommandEventArgs e)
    {
        TextBox txtquantity = e.Item.FindControl("txtQuantity") as TextBox;

        if (e.CommandName == "deleteCart")
        {



            string serviceid = e.CommandArgument.ToString();

            int serviceidNo = int.Parse(serviceid);

            Service service = new Service(serviceidNo);

            decimal price;


            if ((service.SpecialPrice != null && service.SpecialPrice > 0) && (service.SpecialStart <= DateTime.Today && service.SpecialEnd >= DateTime.Today))
            {
                price = Convert.ToDecimal(service.SpecialPrice);
            }
            else
            {
                price = Convert.ToDecimal(service.Price);
            }



            string qtyC = "";

            ArrayList alShoppingCart = (ArrayList)Session["ShoppingCart"];

            foreach (string strItem in alShoppingCart)
            {
                string[] strIdQty;
                strIdQty = strItem.Split('|');
                if (strIdQty[1] == "S" && strIdQty[0] == serviceid)
                {
                    qtyC = strIdQty[2];
                }
            }

            // Unlike the quantity path below, this redirect omits ?ID=S, so the reloaded page does
            // not select the Services tab from the query string.
            if (qtyC == "")
            {
                Response.Redirect("~/_Cart/CheckOut.aspx");
                return;
            }

            decimal qty = Convert.ToDecimal(qtyC);

            decimal total = price * qty;

            if (Session["total"] == null)
            {
                Session["total"] = (decimal)0;
            }
            Session["total"] = (decimal)Session["total"] - total;

            //Update Total
            page_Internet pI = (page_Internet)Master;
            pI.UpdateTotal();


            string itemString = serviceid + "|S|" + qtyC;

            alShoppingCart.Remove(itemString);
            Session["ShoppingCart"] = alShoppingCart;
            Response.Redirect("~/_Cart/CheckOut.aspx");
        }
        else if (e.CommandName == "photoClick")
        {
            string serviceid = e.CommandArgument.ToString();
            Response.Redirect("~/_Services/Service.aspx?ID=" + serviceid);
        }
        else if (e.CommandName == "qtyCart")
        {
            string serviceid = e.CommandArgument.ToString();

            int serviceidNo = int.Parse(serviceid);
            string qtyC = "";

            ArrayList alShoppingCart = (ArrayList)Session["ShoppingCart"];

            foreach (string strItem in alShoppingCart)
            {
                string[] strIdQty;
                strIdQty = strItem.Split('|');
                if (strIdQty[1] == "S" && strIdQty[0] == serviceid)
                {
                    qtyC = strIdQty[2];
                }
            }

            if (qtyC == "")
            {
                Response.Redirect("~/_Cart/CheckOut.aspx?ID=S");
                return;
            }

            Service service = new Service(serviceidNo);
            decimal price;


            if ((service.SpecialPrice != null && service.SpecialPrice > 0) && (service.SpecialStart <= DateTime.Today && service.SpecialEnd >= DateTime.Today))
            {
                price = Convert.ToDecimal(service.SpecialPrice);
            }
            else
            {
                price = Convert.ToDecimal(service.Price);
            }
            
            decimal qty = Convert.ToDecimal(qtyC);
            int parsedQty;
            if (!int.TryParse(txtquantity.Text, out parsedQty) || parsedQty < 1)
            {
                Response.Redirect("~/_Cart/CheckOut.aspx?ID=S");
                return;
            }
            decimal inputQty = parsedQty;


            decimal total = price * inputQty;
            decimal totalminus = price * qty;


            // Here the cart is updated before the total, the reverse of the products path; both
            // leave the same final state.
            string itemString = serviceid + "|S|" + qtyC;

            alShoppingCart.Remove(itemString);


            itemString = serviceid + "|S|" + parsedQty.ToString();
            alShoppingCart.Add(itemString);
            Session["ShoppingCart"] = alShoppingCart;


            //Update Total
            if (Session["total"] == null)
            {
                Session["total"] = (decimal)0;
            }
            Session["total"] = (decimal)Session["total"] - totalminus;

            Session["total"] = (decimal)Session["total"] + total;



            page_Internet pI = (page_Internet)Master;
            pI.UpdateTotal();
          
            Response.Redirect("~/_Cart/CheckOut.aspx?ID=S");

        }

    }

    /// <summary>
    /// Runs for each products row as it binds. litItemId arrives holding the bound item ID, which
    /// is used to find the cart quantity and load the item; the literal is then rewritten from the
    /// loaded item.
    /// </summary>
    protected void rptProducts_ItemDataBound(object sender, DataListItemEventArgs e)
    {
        Literal litItemId = e.Item.FindControl("litItemId") as Literal;
        Literal LitPrice = e.Item.FindControl("LitPrice") as Literal;
        TextBox txtquantity = e.Item.FindControl("txtQuantity") as TextBox;
        string qty = "";
        ArrayList alShoppingCart = (ArrayList)Session["ShoppingCart"];
        foreach (string strItem in alShoppingCart)
        {
            string[] strIdQty;
            strIdQty = strItem.Split('|');
            if (strIdQty[1] == "I" && strIdQty[0] == litItemId.Text)
            {
                qty = strIdQty[2];
            }
        }

        // A row whose ID has no cart entry shows a quantity of 1.
        if (qty == null)
        {
            qty = "1";
        }
        else if (qty == "")
        {
            qty = "1";
        }
        txtquantity.Text = qty;

        string  itemid = litItemId.Text;
        StockItem stockitem = new StockItem(itemid);
        //Image Set ups
        System.Drawing.Image photo;
        PhotoCollection dicPhotos = new PhotoCollection().Where("ItemId", itemid).Load();

        //Lets get the Item and litral to the Values
        litItemId.Text = stockitem.ItemId.ToString();

        decimal price;

        if ((stockitem.SpecialPrice != null && stockitem.SpecialPrice > 0) && (stockitem.SpecialStart <= DateTime.Today && stockitem.SpecialEnd >= DateTime.Today))
        {
            price = Convert.ToDecimal(stockitem.SpecialPrice);
        }
        else
        {
            price = Convert.ToDecimal(stockitem.SellingPricePerUnit);
        }

        decimal quantity = Convert.ToDecimal(qty);
        // The literal shows the line amount, unit price times cart quantity. For example, a price
        // of 25 with a quantity of 4 shows 100 after the prefix.
        price = price * quantity;

        LitPrice.Text = "R " + price.ToString();

        //List current photos
        foreach (Photo currentPhoto in dicPhotos.GetList())
        {
            // The physical path is MapPath of uploadRoot plus the item ID and a backslash,
            // followed by the file name. Any text equal to the Connect1 setting is then replaced
            // with Connect2 before the file's existence is checked.
            string path = System.Configuration.ConfigurationSettings.AppSettings["uploadRoot"];
            path = path + currentPhoto.ItemId + @"\";
            path = Server.MapPath(path);
            path = path + currentPhoto.Filename;

            //Edit Path
            string v1;
            string v2;
            v1 = System.Configuration.ConfigurationSettings.AppSettings["Connect1"];
            v2 = System.Configuration.ConfigurationSettings.AppSettings["Connect2"];
            path = path.Replace(v1, v2);

            // Only the first photo record is used, since both this branch and the end of the loop
            // body break. If that record's file is absent, the image URL is left unchanged.
            if (!System.IO.File.Exists(path))
            {
                break;
            }
            //Reference the Image Control First
            ImageButton catImage = (ImageButton)(e.Item.FindControl("imgbtnPhoto"));

            catImage.ImageUrl = GetRealPath(currentPhoto.Path);
            photo = System.Drawing.Image.FromFile(path);

            //Dispose of the Image

            photo.Dispose();

            break;


        }

    }
    /// <summary>
    /// This is the services counterpart of the products bind handler. It also fills the name
    /// literal and limits the photo's display size.
    /// </summary>
    protected void rptServices_ItemDataBound(object sender, DataListItemEventArgs e)
    {
        Literal litServiceId = e.Item.FindControl("litServiceId") as Literal;
        Literal LitPrice = e.Item.FindControl("LitPrice") as Literal;
        Literal litName = e.Item.FindControl("litName") as Literal;
        TextBox txtquantity = e.Item.FindControl("txtQuantity") as TextBox;
        
        string serviceid = litServiceId.Text;
        // The service is loaded from the bound ID before the literal is rewritten with the loaded
        // ServiceId.
        Service service = new Service(serviceid);
        
        string qty = "";
        ArrayList alShoppingCart = (ArrayList)Session["ShoppingCart"];
        foreach (string strItem in alShoppingCart)
        {
            string[] strIdQty;
            strIdQty = strItem.Split('|');
            if (strIdQty[1] == "S" && strIdQty[0] == litServiceId.Text)
            {
                qty = strIdQty[2];
            }
        }

        if (qty == null)
        {
            qty = "1";
        }
        else if (qty == "")
        {
            qty = "1";
        }
        txtquantity.Text = qty;

        //Image Set ups
        System.Drawing.Image photo;
        PhotoServiceCollection dicPhotoServs = new PhotoServiceCollection().Where("ServiceId", serviceid).Load();




        //Lets get the Item and litral to the Values
        litServiceId.Text = service.ServiceId.ToString();
        litName.Text = service.Name;


        decimal price;


        if ((service.SpecialPrice != null && service.SpecialPrice > 0) && (service.SpecialStart <= DateTime.Today && service.SpecialEnd >= DateTime.Today))
        {
            price = Convert.ToDecimal(service.SpecialPrice);
        }
        else
        {
            price = Convert.ToDecimal(service.Price);
        }

        decimal quantity = Convert.ToDecimal(qty);
        price = price * quantity;

        LitPrice.Text = "R " + price.ToString();

        //List current photos
        foreach (PhotoService currentPhoto in dicPhotoServs.GetList())
        {
            string path = System.Configuration.ConfigurationSettings.AppSettings["uploadRoot"];
            path = path + currentPhoto.ServiceId + @"\";
            path = Server.MapPath(path);
            path = path + currentPhoto.Filename;

            //Edit Path
            string v1;
            string v2;
            v1 = System.Configuration.ConfigurationSettings.AppSettings["Connect1"];
            v2 = System.Configuration.ConfigurationSettings.AppSettings["Connect2"];
            path = path.Replace(v1, v2);

            if (!System.IO.File.Exists(path))
            {
                break;
            }
            //Reference the Image Control First
            ImageButton catImage2 = (ImageButton)(e.Item.FindControl("imgbtnPhoto"));

            catImage2.ImageUrl = GetRealPath(currentPhoto.Path);
            photo = System.Drawing.Image.FromFile(path);

            //Check width of Image
            if (photo.Height > photo.Width)
            {
                if (photo.Height > 97)
                {

                    catImage2.Height = 97;
                }
                else
                {
                    catImage2.Height = photo.Height;
                }
            }
            else
            {
                if (photo.Width > 97)
                {
                    catImage2.Width = 97;
                }
                else
                {
                    catImage2.Width = photo.Width;
                }


            }

            //Dispose of the Image

            photo.Dispose();

            break;


        }
    }


    /// <summary>
    /// Produces the URL given to a row's ImageButton from a photo record's Path, by a string
    /// replacement driven by the uploadURL setting.
    /// </summary>
    private String GetRealPath(string uploadPath)
    {
        string v1;
        string v2;
        v1 = System.Configuration.ConfigurationSettings.AppSettings["uploadURL"];
        v2 = System.Configuration.ConfigurationSettings.AppSettings["uploadURL"];
        return uploadPath.Replace(v1, v2);
    }
}
