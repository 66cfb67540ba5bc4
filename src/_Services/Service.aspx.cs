using System;
using Bralafen.DAL;

/// <summary>
/// The service "?ID=n", which the cart's photo click leads to.
/// </summary>
public class _Services_Service : ShopItemPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Service service = new Service(Request.QueryString["ID"]);
        Show(service.ServiceId, "S", service.Name, service.Price, service.SpecialPrice, service.SpecialStart, service.SpecialEnd);
    }
}
