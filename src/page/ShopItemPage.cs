using System;
using System.Collections;
using System.Web.UI.WebControls;

/// <summary>
/// A page showing one stock item or service with its price, and adding it to the cart: an
/// "id|type|qty" entry in the session ArrayList "ShoppingCart" and price x qty on the session
/// decimal "total".
/// </summary>
public abstract class ShopItemPage : System.Web.UI.Page
{
    protected Literal litName;
    protected Literal LitPrice;
    protected TextBox txtQuantity;

    private string cartEntry;
    private decimal unitPrice;

    /// <summary>
    /// The special price applies only while it is above zero and today falls within
    /// specialStart..specialEnd, as in the cart.
    /// </summary>
    protected void Show(int id, string type, string name, decimal? price, decimal? specialPrice, DateTime? specialStart, DateTime? specialEnd)
    {
        cartEntry = id + "|" + type + "|";
        if ((specialPrice != null && specialPrice > 0) && (specialStart <= DateTime.Today && specialEnd >= DateTime.Today))
        {
            unitPrice = Convert.ToDecimal(specialPrice);
        }
        else
        {
            unitPrice = Convert.ToDecimal(price);
        }
        litName.Text = name;
        LitPrice.Text = "R " + unitPrice;
    }

    protected void btnAddCart_Click(object sender, EventArgs e)
    {
        int qty;
        // Text that is not a whole number, or is below 1, adds nothing.
        if (!int.TryParse(txtQuantity.Text, out qty) || qty < 1)
        {
            return;
        }
        ArrayList alShoppingCart = (ArrayList)Session["ShoppingCart"] ?? new ArrayList();
        alShoppingCart.Add(cartEntry + qty);
        Session["ShoppingCart"] = alShoppingCart;
        Session["total"] = Convert.ToDecimal(Session["total"]) + unitPrice * qty;
        ((page_Internet)Master).UpdateTotal();
        Response.Redirect("~/_Cart/CheckOut.aspx");
    }
}
