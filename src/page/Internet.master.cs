using System;
using System.Web.UI.WebControls;

/// <summary>
/// The shop's master page. It shows the cart's running total, the session decimal "total".
/// </summary>
public class page_Internet : System.Web.UI.MasterPage
{
    protected Label lblTotal;

    protected void Page_Load(object sender, EventArgs e)
    {
        UpdateTotal();
    }

    public void UpdateTotal()
    {
        lblTotal.Text = "R " + (Session["total"] ?? 0m);
    }
}
