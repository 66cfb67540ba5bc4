/*
 * On a page's first load by a signed-in user, this code turns the session shopping cart into one
 * saved sale and one enquiry email for each supplier legal entity that owns anything in the cart.
 * Cart entries are split by their type flag into stock item ids and service ids, those rows are
 * loaded, and their owners' legal entity ids select the companies. For each company, Page_Load
 * finds or creates a client Individual by that company and the user's email, then saves a Sale. It
 * adds SaleItem and SaleService rows for the company's cart lines, builds an HTML message and
 * hands it to SendEmail, which tries CDO and then three SMTP hosts in turn. The cart and its total
 * leave the session only when every company's email went out.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Web.Security;
using System.Linq;
using SubSonic;
using CDO;
using System.Net;
using System.Net.Mail;
using System.Text;
using Bralafen.DAL;
using Bralafen.Library;

/// <summary>
/// Implementing IRequiresSessionState gives the page read and write access to Session, which holds
/// the cart, and lets it be removed at the end.
/// </summary>
public class _Cart_CheckPage : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Shown while a company's enquiry is being processed and hidden again once that company's
    /// email attempt returns.
    /// </summary>
    protected System.Web.UI.WebControls.Label lblBusy;
    protected System.Web.UI.WebControls.Label lblMessageError;
    protected System.Web.UI.WebControls.Label lblMessageEmpty;
    protected System.Web.UI.WebControls.Label lblResult;

    #region Protected Properties

    /// <summary>
    /// Casts the request's profile to the typed profile class, so Page_Load can read the user's
    /// Phone setting for the client record and the email.
    /// </summary>
    protected ProfileCommon Profile
    {
        get { return (ProfileCommon)this.Context.Profile; }
    }

    protected System.Web.HttpApplication ApplicationInstance
    {
        get { return this.Context.ApplicationInstance; }
    }

    #endregion

    /// <summary>
    /// Runs only the enquiry logic. Every sale, client record and email is produced here in a
    /// single pass over the supplier companies, with SendEmail as its only helper.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {

        #region Page Load

        // Postbacks skip the whole block, so only a first request saves sales and sends emails.
        if (!IsPostBack)
        {

            // An anonymous visitor only sees lblMessageError, and the cart is left alone.
            if (User.Identity.IsAuthenticated)
            {

                // Each cart entry is a string "id|type|qty", for example "42|I|3". A missing cart
                // shows lblMessageEmpty instead.
                ArrayList shoppingCart = (ArrayList)Session["ShoppingCart"];

                if (shoppingCart != null)
                {

                    #region Variable Declaration

                    // Both notice labels are hidden because this path produces a result message of
                    // its own.
                    this.lblMessageError.Visible = false;
                    this.lblMessageEmpty.Visible = false;
                    
                    // One query each for stock items, services and legal entities. q4 is rebuilt
                    // inside the loop for every company.
                    Query q1 = new Query(StockItem.Schema);
                    Query q2 = new Query(Service.Schema);
                    Query q3 = new Query(LegalEntity.Schema);
                    Query q4 = new Query(Individual.Schema);

                    //get logged in user
                    var owner = Membership.GetUser();

                    //get email and username
                    var userEmail = owner.Email;
                    // The login name is the From display name, the Name line of the email, and the
                    // Firstname of any client record created below.
                    var name = User.Identity.Name;

                    // The phone from the profile is saved on new client records and shown,
                    // HTML-encoded, in the email.
                    var phone = Profile.Phone;

                    // The staff account with username "website" is recorded as creator, modifier
                    // and sales person of every row saved here. First throws if no such staff row
                    // exists, before anything is saved.
                    StaffCollection staff = new StaffCollection().Where("Username", "website").Load();

                    Staff currentStaff = staff.First();

                    // Ids are kept as the strings taken from the cart, not parsed, and are used
                    // directly in the IN filters.
                    ArrayList itemInCart = new ArrayList();
                    ArrayList serviceInCart = new ArrayList();
                    ArrayList legalInCart = new ArrayList();

                    #endregion

                    #region Seperating ItemIds and ServiceIds

                    // For example "42|I|3" adds "42" to itemInCart and "7|S|1" adds "7" to
                    // serviceInCart. Other flags are ignored, and an entry without a '|' throws on
                    // s2[1].
                    foreach (string i in shoppingCart)
                    {
                        string[] s2 = i.Split('|');

                        switch (s2[1])
                        {
                            case "I":
                                itemInCart.Add(s2[0]);
                                break;
                            case "S":
                                serviceInCart.Add(s2[0]);
                                break;
                            default:
                                break;
                        }
                    }

                    #endregion

                    #region Query Stock Items then Services

                    // Only supplier companies that own at least one stock item or service in the
                    // cart appear in the company query below, so each company in the loop below has
                    // something in the cart.
                    q1.IN("ItemId", itemInCart);

                    StockItemController sc1 = new StockItemController();
                    // Loads every stock item whose id is in the cart, and this collection is
                    // filtered per company further down.
                    StockItemCollection stockItems = sc1.FetchByQuery(q1);

                    foreach (StockItem item in stockItems)
                    {
                        // One id is added per stock item, so a company with several items appears
                        // several times here. The IN filter below still returns each company row
                        // once.
                        legalInCart.Add(item.LegalEntityId);
                    }

                    #endregion

                    #region Query the Services from the cart


                    q2.IN("ServiceId", serviceInCart);

                    ServiceController sc2 = new ServiceController();
                    // Loads every service in the cart. Its owners are added to the same
                    // legalInCart list as the stock item owners.
                    ServiceCollection services = sc2.FetchByQuery(q2);

                    foreach (Service sev in services)
                    {
                        legalInCart.Add(sev.LegalEntityId);
                    }


                    #endregion

                    #region Query interbase companies

                    q3.IN("LegalEntityId", legalInCart);

                    LegalEntityController c2 = new LegalEntityController();
                    // The companies here drive the main loop. If no cart item or service is found,
                    // the loop does not run, allSent stays true, and the cart is still cleared.
                    LegalEntityCollection companies = c2.FetchByQuery(q3);

                    #endregion

                    #region Iterate through Resultset

                    // Shared by every line of every company. Each item or service overwrites it
                    // before it is used in that line.
                    string price = "";

                    // Stays true only while every company's email has been sent.
                    bool allSent = true;

                    // Everything up to the end of this loop, the client record, the sale, its
                    // lines and the email, is done once per supplier company.
                    foreach (LegalEntity le in companies)
                    {
                        #region Initialize C variables

                        // Stays visible only until the email attempt for this company returns.
                        lblBusy.Visible = true;

                        string contact;

                        string itemLines = "";
                        string items = "";

                        string dItems = "";

                        ArrayList itemId = new ArrayList();
                        ArrayList serviceId = new ArrayList();

                        // The company's contact email is the To address of its enquiry.
                        contact = le.ContactEmail;

                        #endregion

                        #region Get Individual

                        //get individual Id if it exists
                        q4 = new Query(Individual.Schema);
                        // A client is matched only within this company and by the user's email, so
                        // the same user gets a separate Individual under each supplier.
                        q4.AddWhere("LegalEntityId", le.LegalEntityId);
                        q4.AND("Email", userEmail);

                        
               
                        IndividualController c = new IndividualController();
                        // A result of zero clients means this user has never enquired with this
                        // company before.
                        IndividualCollection clients = c.FetchByQuery(q4);

                        Individual individual = new Individual();

                        // The new client is saved here so that its IndividualId exists before the
                        // Sale below points to it. Its identifier comes from the company's own
                        // sequence.
                        if (clients.Count <= 0)
                        {
                            individual.Firstname = User.Identity.Name;
                            individual.Email = userEmail;
                            individual.ContactNumber = phone;
                            individual.CreatedBy = currentStaff.Username;
                            individual.LegalEntityId = le.LegalEntityId;
                            individual.Identifier = Identifier.GetIndividualIdentifier(le.LegalEntityId);
                            individual.Save();
                        }
                        else
                        {
                            // If several clients match, the first one returned is used.
                            individual = clients.First();
                        }
                        #endregion

                        #region Check My Cart Items

                        // Only this company's stock items are listed, and their ids are kept in
                        // itemId for the saved lines.
                        foreach (StockItem st in stockItems)
                        {
                            if (st.LegalEntityId == le.LegalEntityId)
                            {
                                itemId.Add(st.ItemId);

                                // A special price is used only when it is positive and today falls
                                // between its start and end dates. Otherwise the normal selling
                                // price is used. The same rule appears in the saved item line and in
                                // the email and saved lines of services, and should be kept the
                                // same in all four.
                                if (st.SpecialPrice > 0 && st.SpecialPrice != null)
                                {
                                    // Both date limits are inclusive. With a start on the 1st and
                                    // an end on the 10th, a visit on the 10th still gets the
                                    // special price.
                                    if (st.SpecialStart <= DateTime.Today && st.SpecialEnd >= DateTime.Today)
                                    {
                                        // The amount is concatenated with its default string form
                                        // after the "R " prefix.
                                        price = "R " + st.SpecialPrice;
                                    }
                                    else
                                    {
                                        price = "R " + st.SellingPricePerUnit;
                                    }
                                }
                                else
                                {
                                    price = "R " + st.SellingPricePerUnit;
                                }
                           

                                // Stays empty if no matching cart entry has a quantity part.
                                string qty = "";

                                // This reads the same session cart as shoppingCart; if the item appears
                                // more than once, the quantity of the last entry is used.
                                ArrayList cart = (ArrayList)Session["ShoppingCart"];
  
                                // Scans the whole cart for entries flagged "I" with this item's
                                // id, so a later duplicate overrides an earlier one. For example,
                                // "42|I|2" followed by "42|I|5" shows Qty 5.
                                foreach (string cId in cart)
                                {
                                    string[] s2 = cId.Split('|');

                                    if (s2[1] == "I")
                                    {
                                        if (s2[0] == st.ItemId.ToString())
                                        {
                                            qty = s2[2];
                                        }
                                    }
                                }

                                // A missing quantity defaults to 1 in the email. The saved SaleItem
                                // below parses the quantity with no default, so an empty or
                                // non-numeric quantity throws there.
                                if (qty == null)
                                {
                                    qty = "1";
                                }
                                else if (qty == "")
                                {
                                    // For example, the entry "42|I|" splits to an empty quantity,
                                    // so the email shows Qty 1.
                                    qty = "1";
                                }

                                // Builds one line per item, for example "42 - Widget - R 99.50 -
                                // Qty : 3<br />". The "<br />" also makes SendEmail mark the body
                                // as HTML.
                                itemLines = itemLines + st.ItemId + " - " + st.Name + " - " + price + " - Qty : " + qty + "<br />";
                            }
                        }

                        #endregion

                        #region Create Quote Object


                        //create quote object ...add to quote database
                        Sale se = new Sale();
                        // The sale is tied to the client found or created above and to the
                        // "website" staff account.
                        se.SaleClientId = individual.IndividualId;
                        se.ClientTypeId = 1;
                        se.SalesPersonId = currentStaff.StaffId;
                        se.LegalEntityId = le.LegalEntityId;
                        se.DiscountPercent = "0";
                        se.StatusId = 1;
                        // Totals are saved as zero. The line rows below are saved with their
                        // prices, and nothing here adds those prices into the totals.
                        se.TotalPrice = 0.00M;
                        se.AmountReceivable = 0.00M;
                        se.Notes = "Enquiry from the Internet";
                        se.BranchId = 0;
                        se.Reserved = "";
                        se.CreatedBy = currentStaff.Username;
                        se.ModifiedBy = currentStaff.Username;
                        // The sale identifier is drawn per company, just like the client
                        // identifier.
                        se.Identifier = Identifier.GetSaleIdentifier(le.LegalEntityId);
                        // The sale is saved before its lines so that se.SaleId is set when each
                        // SaleItem and SaleService refers to it.
                        se.Save();

                        #endregion

                        #region Save Queries Based on cart

                        // Unlike the email, every matching cart entry becomes its own SaleItem.
                        // "42|I|2" and "42|I|5" give two rows with quantities 2 and 5.
                        foreach (int s in itemId)
                        {
                            foreach (string myCartItem in shoppingCart)
                            {
                                string[] s2 = myCartItem.Split('|');
                                if (s2[1] == "I" && s2[0] == s.ToString())
                                {
                                    SaleItem sie = new SaleItem();
                                    sie.SaleId = se.SaleId;
                                    sie.ItemId = s;
                                    // int.Parse has no fallback here. An entry such as "42|I|"
                                    // throws a FormatException after the Sale row has already been
                                    // saved.
                                    sie.Quantity = int.Parse(s2[2]);

                                    // The stock item is loaded again by id here, so the saved
                                    // price is checked at save time and not taken from stockItems.
                                    StockItem st = new StockItem(s);
                                    // The unit cost is stored for stock items only. The
                                    // SaleService rows below carry no cost.
                                    sie.Cost = st.CostPerUnit;

                                    if (st.SpecialPrice > 0 && st.SpecialPrice != null)
                                    {
                                        if (st.SpecialStart <= DateTime.Today && st.SpecialEnd >= DateTime.Today)
                                        {
                                            sie.Price = st.SpecialPrice;
                                        }
                                        else
                                        {
                                            sie.Price = st.SellingPricePerUnit;
                                        }
                                    }
                                    else
                                    {
                                        sie.Price = st.SellingPricePerUnit;
                                    }

                                    sie.DiscountPercent = "0";
                                    sie.Save();
                                }
                            }
                        }

                        #endregion

                        #region Check My Cart Services

                        // Mirrors the stock item pass for this company's services and collects
                        // their ids in serviceId. The shown price uses the service's Price field
                        // instead of a selling price per unit.
                        foreach (Service sev2 in services)
                        {
                            if (sev2.LegalEntityId == le.LegalEntityId)
                            {
                                serviceId.Add(sev2.ServiceId);

                                if (sev2.SpecialPrice > 0 && sev2.SpecialPrice != null)
                                {
                                    if (sev2.SpecialStart <= DateTime.Today && sev2.SpecialEnd >= DateTime.Today)
                                    {
                                        price = "R " + sev2.SpecialPrice;
                                    }
                                    else
                                    {
                                        price = "R " + sev2.Price;
                                    }
                                }
                                else
                                {
                                    price = "R " + sev2.Price;
                                }

                                string qty = "";

                                // The cart is reread from the session, and the last matching "S"
                                // entry's quantity wins, as it does for items.
                                ArrayList cart = (ArrayList)Session["ShoppingCart"];

                                foreach (string cId in cart)
                                {
                                    string[] s2 = cId.Split('|');

                                    if (s2[1] == "S")
                                    {
                                        if (s2[0] == sev2.ServiceId.ToString())
                                        {
                                            qty = s2[2];
                                        }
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

                                // Service lines use the same " - " layout as item lines and go
                                // into a separate section of the message.
                                dItems = dItems + sev2.ServiceId + " - " + sev2.Name + " - " + price + " - Qty : " + qty + "<br />";
                            }
                        }



                        // Each matching cart entry becomes one SaleService row under the same
                        // sale, with a quantity that must parse as an integer.
                        foreach (int s in serviceId)
                        {
                            foreach (string myCartItem in shoppingCart)
                            {
                                string[] s2 = myCartItem.Split('|');
                                if (s2[1] == "S" && s2[0] == s.ToString())
                                {
                                    SaleService sie = new SaleService();
                                    sie.SaleId = se.SaleId;
                                    sie.ServiceId = s;
                                    // An empty or non-numeric quantity throws here, just as it
                                    // does for stock items.
                                    sie.Quantity = int.Parse(s2[2]);
                                    // The service is loaded again by id, as the stock item is.
                                    Service sev2 = new Service(s);
                                    if (sev2.SpecialPrice > 0 && sev2.SpecialPrice != null)
                                    {
                                        if (sev2.SpecialStart <= DateTime.Today && sev2.SpecialEnd >= DateTime.Today)
                                        {
                                            sie.Price = sev2.SpecialPrice;
                                        }
                                        else
                                        {
                                            sie.Price = sev2.Price;
                                        }
                                    }
                                    else
                                    {
                                        sie.Price = sev2.Price;
                                    }

                                    sie.DiscountPercent = "0";
                                    sie.Save();
                                }
                            }
                        }

                        #endregion

                        #region Set up eStore Message

                        // A section heading is added only when the company has lines of that kind,
                        // so an empty section never appears.
                        if (itemLines != "")
                        {
                            items = "Items the Customer has enquired about: <br />" + itemLines;
                        }

                        if (dItems != "")
                        {
                            // With both kinds present, the services section follows the items
                            // section. With services only, it becomes the whole message.
                            if (items != "")
                            {
                                items = items + "Services the Customer has enquired about: <br /> " + dItems;
                            }
                            else
                            {
                                items = "Services the Customer has enquired about: <br />" + dItems;
                            }
                        } 

                        StringBuilder email = new StringBuilder();

                        // Name and phone are HTML-encoded, while items is inserted as is because
                        // it already holds markup. The template has no literal braces, and any
                        // brace added to it would have to be doubled for AppendFormat.
                        email.AppendFormat(@"<html>
                <body>
                <table cellpadding=""0"" cellspacing=""0"" border=""0"" style=""width: 630px; font-size: 12px;
                        font-family: Arial"">
                        <tr>
                            <td colspan=""2"">
                                A enquiry message has been sent from the Public website.
                            </td>
                        </tr>
                        <tr>
                            <td colspan=""2"" style=""height: 10px"">
                            </td>
                        </tr>
                        <tr>
                            <td colspan=""2"">
                                <b>Clients Details</b>
                            </td>
                        </tr>
                        <tr>
                            <td style=""width: 100px"">
                                Name:
                            </td>
                            <td>
                                {0}
                            </td>
                        </tr>
                        <tr>
                            <td style=""width: 100px"">
                                Contact Number:
                            </td>
                            <td>
                                {1}
                            </td>
                        </tr>
                        <tr>
                            <td colspan=""2"" style=""height: 10px"">
                            </td>
                        </tr>
                        <tr>
                            <td colspan=""2"">
                                The Message is as follows:
                            </td>
                        </tr>
                        <tr>
                            <td colspan=""2"">
                                {2}
                            </td>
                        </tr>
                    </table>
                </body>
                </html>", Server.HtmlEncode(name), Server.HtmlEncode(phone), items);



                        // The supplier's contact email is the recipient, and the customer's email
                        // and login name are the sender.
                        bool success = SendEmail(email.ToString(), contact, userEmail, name);

                        # endregion

                        #region Display If Success or Fail

                        // Once an email has failed, a later company's success keeps the error shown.
                        allSent = allSent && success;
                        // The result text below is rewritten after every company, so the user sees
                        // the combined outcome as of the last company.
                        lblBusy.Visible = false;
                        // check whether the email sending was successful, and inform user
                        if (allSent)
                        {
                            // Shown only while every email so far has been sent.
                            lblResult.Text = "Your email has been successfully sent.";

                            lblBusy.Visible = false;

                            this.lblResult.Visible = true;

                        }
                        else
                        {
                            // Once one company's email fails, this message stays for the rest of
                            // the loop.
                            lblResult.Text = "An error has occured while trying to send your email. Please try again later.";


                            lblBusy.Visible = false;

                            this.lblResult.Visible = true;
                        }

                        #endregion
                    }

                    // Once every email is sent the cart and its total are emptied, so a refresh or
                    // a later visit does not send the enquiry again.
                    if (allSent)
                    {
                        // Removal happens only after the loop, so a failure for any company keeps
                        // the cart for another try.
                        Session.Remove("ShoppingCart");
                        Session.Remove("total");
                    }

                    #endregion

                }
                else
                {
                    // Shown to a signed-in user whose session holds no cart.
                    this.lblMessageEmpty.Visible = true;
                }
            }
            else
            {
                // Shown when the user is not signed in.
                this.lblMessageError.Visible = true;
            }
        }

        #endregion
    }


    #region Send Email Function

    /// <summary>
    /// Tries four delivery routes in a fixed order and returns true on the first send that does not
    /// throw. It returns false only when all four throw, and every exception is swallowed. The
    /// MailMessage is built once and reused by all three SmtpClient attempts, while the CDO attempt
    /// copies the fields separately.
    /// </summary>
    private bool SendEmail(string body, string mailto, string mailfrom, string mailname)
    {

        #region Variable Declaration

        // The MailMessage is used only by the SMTP fallbacks, since CDO gets its own copy of the
        // fields.
        MailMessage message = null;

        // create a multipart message for sending MIME messages.
        message = new MailMessage();

        // Add a receipient
        message.To.Add(mailto);


        // Setup the email Subject
        message.Subject = "Enquiry from eStore";

        // Setup the body of the email
        message.Body = body;

        // Setup the email Sender
        message.From = new MailAddress(mailfrom, mailname.Trim());

        //Setup SMTP Acount Email
        string username = "<smtp-username>";

        //Setup SMTP Acount Password
        string password = "<smtp-password>";

        // The credential is used only by the last SMTP host. The two hosts before it are given no
        // credentials here.
        NetworkCredential credential = new NetworkCredential(username, password);

        //initalize value that will deicate if it the email is in html or text
        bool status = false;

        #endregion

        #region Determine if content is HTML or Text

        // The lowercased body is checked for "<br />", "<table" or "<a href=". Any one of these
        // marks it as HTML. The enquiry from Page_Load always contains "<table", so it is always
        // sent as HTML.
        if (message.Body.ToLower().Contains(@"<br />"))
        {
            status = true;
        }
        else if (message.Body.ToLower().Contains("<table"))
        {
            status = true;
        }
        else if (message.Body.ToLower().Contains(@"<a href="))
        {
            status = true
                ;
        }

        //set the value of IsBodyHTML if html content is supplied
        message.IsBodyHtml = status;

        #endregion

        #region Send Email By: CDO.messages then By: Send Host CDO.messages MWEB ISDSL then MWEB Gmail Client

        // The CDO route always sends the body as HTMLBody, whatever the check above decided.
        CDO.Message CDOmsg;
        try
        {
            CDOmsg = new CDO.Message();

            // Setup the email Sender
            CDOmsg.From = mailfrom.Trim();

            // Add a receipient
            CDOmsg.To = mailto;

            // Sender is set to the trimmed display name, while From carries the trimmed address.
            CDOmsg.Sender = mailname.Trim();

            // Setup the email subject
            CDOmsg.Subject = "Enquiry from eStore";

            // Setup the body of the email
            CDOmsg.HTMLBody = body;

            // send the message
            CDOmsg.Send();

            // A send that returns without throwing counts as success, and no SMTP host is tried.
            return true;

        }
        catch (Exception Ex)
        {
            // Reached only when CDO throws. The first SMTP host gets a 10000 ms (10 second)
            // timeout and no port, so the client's default port is used.
            SmtpClient SmtpMail;
            try
            {
                SmtpMail = new SmtpClient("smtp.mweb.co.za");
                SmtpMail.Timeout = 10000;
                SmtpMail.Send(message);
                return true;
            }
            catch (Exception Ex2)
            {
                SmtpClient SmtpDomain;
                try
                {
                    // Reached only when the previous host throws, and it uses the same message and
                    // timeout.
                    SmtpDomain = new SmtpClient("smtp.isdsl.net");
                    SmtpDomain.Timeout = 10000;
                    SmtpDomain.Send(message);
                    return true;
                }
                catch (Exception Ex3)
                {
                    SmtpClient smtpClient;
                    try
                    {
                        // The last route uses port 587 with SSL, network delivery and explicit
                        // credentials.
                        smtpClient = new SmtpClient("smtp.gmail.com", 587);
                        smtpClient.EnableSsl = true;
                        smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
                        // UseDefaultCredentials is set to false before Credentials is assigned,
                        // because setting it afterwards would replace the assigned credential.
                        smtpClient.UseDefaultCredentials = false;
                        smtpClient.Timeout = 10000;
                        smtpClient.Credentials = credential;
                        smtpClient.Send(message);
                        return true;
                    }
                    catch (Exception Ex4)
                    {
                        // All four routes have thrown. The caller then shows the error and keeps
                        // the cart in the session.
                        return false;
                    }
                }

            }

        }
        #endregion
    }

    #endregion
}
