/*
 * Drives the cart page through a Shop browser. Each test seeds items, services and photos straight
 * into the database, adds them through the item and service pages' add-to-cart forms, and then
 * reads back the cart's HTML, line prices and total. xUnit builds a new instance per test, so each
 * test starts with its own cookies (and so an empty cart) and its own supplier. Post and RowButton
 * send back the form of the last page read, so each one acts on whatever Get or Post came just
 * before it.
 */
using System.Text.RegularExpressions;
using Xunit;
using static Shop;

/// <summary>
/// The cart page's jobs, run as a shopper runs them: the cart is filled through the item and
/// service pages.
/// </summary>
public class CartTests
{
    private readonly Shop shop = new Shop();
    private readonly int company = Company();

    [Fact]
    public void View_ListsRowsWithLinePricesAndThumbnails()
    {
        shop.Get(Cart);
        Assert.Contains("No records returned", shop.Page);

        int widget = Item(company, "Widget", 50m), gadget = Item(company, "Gadget", 7.5m);
        int repair = Service(company, "Repair", 100m);
        Photo("Photo", widget, true);
        Photo("Photo", gadget, false);
        Photo("PhotoService", repair, true);
        shop.Add(Product, widget, "3");
        shop.Add(Product, gadget, "1");
        shop.Add(ServicePage, repair, "2");

        shop.Get(Cart);
        Assert.Contains("Widget", shop.Page);
        // Line prices cover the products tab only: 50 × 3 = 150.00 and 7.5 × 1 = 7.50. The total
        // also adds the service line: 150 + 7.50 + 100 × 2 = 357.50.
        Assert.Equal(new[] { "R 150.00", "R 7.50" }, shop.Prices);
        Assert.Equal("R 357.50", shop.Total);
        var photos = Regex.Matches(shop.Page, "<input type=\"image\"[^>]*>");
        Assert.Contains("src=\"../Uploads/" + widget + "/", photos[0].Value);
        // The gadget's photo row has no file, and its thumbnail's src comes out empty.
        Assert.Contains("src=\"\"", photos[1].Value);

        // ?ID=S opens the services tab.
        shop.Get(Cart + "?ID=S");
        Assert.Contains("Repair", shop.Page);
        Assert.Equal(new[] { "R 200.00" }, shop.Prices);
        Assert.Matches("src=\"../Uploads/" + repair + "/[^>]*width:97px", shop.Page);
    }

    [Fact]
    public void SpecialPrice_AppliesOnlyAboveZeroWithinItsDates()
    {
        shop.Add(Product, Item(company, "Running", 50m, 20m), "1");
        shop.Add(Product, Item(company, "Expired", 50m, 20m, -3, -1), "1");
        shop.Add(Product, Item(company, "Zero", 50m, 0m), "1");
        shop.Get(Cart);
        // Only the running special counts, because the expired one ended yesterday and a zero
        // special falls back to the price: 20 + 50 + 50 = 120.
        Assert.Equal(new[] { "R 20.00", "R 50.00", "R 50.00" }, shop.Prices);
        Assert.Equal("R 120.00", shop.Total);
    }

    [Fact]
    public void Paging_ShowsSixRowsAPage_AndAFreshLoadStartsAtTheFirst()
    {
        // Seven rows per tab give six on page one and one on page two.
        for (int i = 1; i <= 7; i++)
        {
            shop.Add(Product, Item(company, "Row" + i, 1m), "1");
            shop.Add(ServicePage, Service(company, "Row" + i, 1m), "1");
        }
        shop.Get(Cart);
        Assert.Contains("Page 1 of 2", shop.Page);
        Assert.Equal(6, shop.Rows);
        shop.Post("ctl00$Main$lbNext");
        Assert.Contains("Page 2 of 2", shop.Page);
        Assert.Contains("Row7", shop.Page);
        shop.Post("ctl00$Main$lbPrev");
        Assert.Contains("Page 1 of 2", shop.Page);
        Assert.DoesNotContain("Row7", shop.Page);

        shop.Post("ctl00$Main$lbNext");
        // Row 0 of page two is Row7, and removing it leaves six products, so the fresh load shows
        // a single page.
        shop.RowButton("rptProducts", 0, "btnDelete");
        shop.Get(Cart);
        Assert.Contains("Page 1 of 1", shop.Page);
        Assert.Equal(6, shop.Rows);

        shop.Get(Cart + "?ID=S");
        // The services tab has its own pager links and still holds seven rows.
        shop.Post("ctl00$Main$lbNext2");
        Assert.Contains("Page 2 of 2", shop.Page);
        shop.Post("ctl00$Main$lbPrev2");
        Assert.Contains("Page 1 of 2", shop.Page);
    }

    [Fact]
    public void Tabs_SwitchBetweenProductsAndServices()
    {
        shop.Add(Product, Item(company, "Widget", 1m), "1");
        shop.Add(ServicePage, Service(company, "Repair", 1m), "1");
        shop.Get(Cart);
        // A fresh load opens on the products tab.
        Assert.DoesNotContain("Repair", shop.Page);
        shop.Post("ctl00$Main$Services");
        Assert.Contains("Repair", shop.Page);
        Assert.DoesNotContain("Widget", shop.Page);
        shop.Post("ctl00$Main$Products");
        Assert.Contains("Widget", shop.Page);
    }

    [Fact]
    public void Remove_TakesTheRowAndItsLineValueOut()
    {
        // The lines are 10 × 2 = 20, 5 × 1 = 5 and a service line of 10 × 3 = 30, 55 in all.
        shop.Add(Product, Item(company, "Widget", 10m), "2");
        shop.Add(Product, Item(company, "Gadget", 5m), "1");
        shop.Add(ServicePage, Service(company, "Repair", 10m), "3");
        shop.Get(Cart);
        string older = shop.Page;
        shop.RowButton("rptProducts", 0, "btnDelete");
        // Removing the row again from the older copy of the page changes nothing.
        shop.Page = older;
        // If this post had removed whatever now sits at row 0, Gadget would be gone too and the
        // total would read 30.
        shop.RowButton("rptProducts", 0, "btnDelete");
        shop.Get(Cart);
        Assert.DoesNotContain("Widget", shop.Page);
        Assert.Contains("Gadget", shop.Page);
        Assert.Equal("R 35.00", shop.Total);

        shop.Get(Cart + "?ID=S");
        older = shop.Page;
        shop.RowButton("rptServices", 0, "btnDelete");
        // Nor does a quantity given to the removed row there.
        shop.Page = older;
        shop.RowButton("rptServices", 0, "btnQty", "txtQuantity", "5");
        shop.Get(Cart + "?ID=S");
        Assert.Contains("No records returned", shop.Page);
        // Only Gadget's 5 remains, so the stale quantity did not bring back the service line.
        Assert.Equal("R 5.00", shop.Total);
    }

    [Fact]
    public void Quantity_SwapsTheLineValue_AndIgnoresTextThatIsNotAWholeNumberOfAtLeastOne()
    {
        shop.Add(Product, Item(company, "Widget", 10m), "2");
        shop.Add(ServicePage, Service(company, "Repair", 4m), "1");
        shop.Get(Cart);
        // The new quantity replaces the old one: 10 × 5 = 50, and 50 + 4 = 54.
        shop.RowButton("rptProducts", 0, "btnQty", "txtQuantity", "5");
        shop.Get(Cart);
        Assert.Equal(new[] { "R 50.00" }, shop.Prices);
        Assert.Equal("R 54.00", shop.Total);
        // Text that is not a number and a zero are each ignored, so the total stays at 54.
        foreach (string text in new[] { "abc", "0" })
        {
            shop.RowButton("rptProducts", 0, "btnQty", "txtQuantity", text);
            shop.Get(Cart);
            Assert.Equal("R 54.00", shop.Total);
        }

        shop.Get(Cart + "?ID=S");
        shop.RowButton("rptServices", 0, "btnQty", "txtQuantity", "3");
        // A quantity change on the services tab redirects back to that tab.
        Assert.EndsWith("?ID=S", shop.Location);
        shop.Get(Cart + "?ID=S");
        Assert.Equal(new[] { "R 12.00" }, shop.Prices);
        // 4 × 3 = 12, so the total is 50 + 12 = 62.
        Assert.Equal("R 62.00", shop.Total);
    }

    [Fact]
    public void PhotoClick_OpensTheItemOrServicePage()
    {
        int widget = Item(company, "Widget", 1m), repair = Service(company, "Repair", 1m);
        shop.Add(Product, widget, "1");
        shop.Add(ServicePage, repair, "1");
        shop.Get(Cart);
        // An image button posts click coordinates, which RowButton supplies.
        shop.RowButton("rptProducts", 0, "imgbtnPhoto");
        Assert.EndsWith(Product + "?ID=" + widget, shop.Location);
        shop.Get(Cart + "?ID=S");
        shop.RowButton("rptServices", 0, "imgbtnPhoto");
        Assert.EndsWith(ServicePage + "?ID=" + repair, shop.Location);
    }

    [Fact]
    public void CheckOut_GoesToTheEnquiry()
    {
        shop.Get(Cart);
        // The cart is empty here, and the redirect happens anyway.
        shop.Post("ctl00$Main$CheckOut");
        Assert.EndsWith(CheckPage, shop.Location);
    }
}
