using System;
using Bralafen.DAL;

/// <summary>
/// The stock item "?ID=n", which the cart's photo click leads to.
/// </summary>
public class _Products_Product : ShopItemPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        StockItem stockItem = new StockItem(Request.QueryString["ID"]);
        Show(stockItem.ItemId, "I", stockItem.Name, stockItem.SellingPricePerUnit, stockItem.SpecialPrice, stockItem.SpecialStart, stockItem.SpecialEnd);
    }
}
