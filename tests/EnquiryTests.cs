/*
 * Checks checking out for a signed-in member, which saves one quote per supplier in the Sale
 * tables, writes one mail file per supplier under App_Data/mail and empties the cart. The
 * constructor inserts a fresh member with a fixed phone for each test. Each test then signs in,
 * fills the cart through the item and service pages, loads CheckPage and reads back the page, the
 * mail files and the database.
 */
using Xunit;
using static Shop;

/// <summary>
/// The enquiry that CheckPage.aspx sends for a signed-in member's cart.
/// </summary>
public class EnquiryTests
{
    private readonly Shop shop = new Shop();
    /// <summary>
    /// A slice of a new GUID keeps each test's member name and email apart from every other test's.
    /// </summary>
    private readonly string member = "m" + Guid.NewGuid().ToString("N")[..12];

    public EnquiryTests()
    {
        Insert("INSERT INTO Member (UserName, Password, Email, Phone) VALUES (@p0, 'pw', @p1, '011 222 3333')", member, member + "@shopper.test");
    }

    [Fact]
    public void Enquiry_SavesAQuoteAndMailsEachSupplier()
    {
        // Mail fails unless exactly one mail file is addressed to the given supplier.
        int one = Company(), two = Company();
        int widget = Item(one, "Widget", 50m, 20m), gadget = Item(one, "Gadget", 8m);
        int repair = Service(two, "Repair", 100m);
        shop.SignIn(member, "pw");
        shop.Add(Product, widget, "3");
        shop.Add(Product, gadget, "1");
        shop.Add(ServicePage, repair, "2");
        shop.Get(CheckPage);
        Assert.Contains("Your email has been successfully sent.", shop.Page);

        string mail = Mail(one);
        Assert.Contains("From: \"" + member + "\" <" + member + "@shopper.test>", mail);
        // The running special of 20 is mailed, not the price of 50.
        Assert.Contains(widget + " - Widget - R 20.00 - Qty : 3", mail);
        Assert.Contains(gadget + " - Gadget - R 8.00 - Qty : 1", mail);
        Assert.Contains("011 222 3333", mail);
        Assert.Contains(repair + " - Repair - R 100.00 - Qty : 2", Mail(two));

        // Each supplier's first quote and its client record are both numbered companyId-1.
        Assert.Equal(new[] { new object[] { one + "-1", one + "-1", "011 222 3333" }, new object[] { two + "-1", two + "-1", "011 222 3333" } },
            Select("SELECT s.Identifier, i.Identifier, i.ContactNumber FROM Sale s JOIN Individual i ON i.IndividualId = s.SaleClientId WHERE s.LegalEntityId IN (@p0, @p1) ORDER BY s.SaleId", one, two));
        // Cost is the item's seeded cost, half its selling price, so 50 / 2 = 25 and 8 / 2 = 4,
        // while Price takes the special.
        Assert.Equal(new[] { new object[] { widget, 3, 20m, 25m }, new object[] { gadget, 1, 8m, 4m } },
            Select("SELECT l.ItemId, l.Quantity, l.Price, l.Cost FROM SaleItem l JOIN Sale s ON s.SaleId = l.SaleId WHERE s.LegalEntityId = @p0 ORDER BY l.ItemId", one));
        Assert.Equal(new[] { new object[] { repair, 2, 100m } },
            Select("SELECT l.ServiceId, l.Quantity, l.Price FROM SaleService l JOIN Sale s ON s.SaleId = l.SaleId WHERE s.LegalEntityId = @p0", two));
    }

    [Fact]
    public void Enquiry_NumbersQuotesPerSupplierAndKeepsOneClient()
    {
        int one = Company();
        shop.SignIn(member, "pw");
        int widget = Item(one, "Widget", 1m);
        shop.Add(Product, widget, "1");
        shop.Get(CheckPage);
        // The sent cart is emptied, so a second visit sends nothing.
        shop.Get(CheckPage);
        Assert.Contains("Your cart is empty", shop.Page);
        Assert.Equal("R 0", shop.Total);
        shop.Add(Product, widget, "1");
        shop.Get(CheckPage);
        // Each send to a supplier takes the next number, -1 and then -2.
        Assert.Equal(new[] { new object[] { one + "-1" }, new object[] { one + "-2" } },
            Select("SELECT Identifier FROM Sale WHERE LegalEntityId = @p0 ORDER BY SaleId", one));
        Assert.Single(Select("SELECT 1 FROM Individual WHERE LegalEntityId = @p0", one));
    }

    [Fact]
    public void Enquiry_AsksToSignIn_OrSaysTheCartIsEmpty()
    {
        shop.Get(CheckPage);
        Assert.Contains("Please sign in", shop.Page);
        Assert.DoesNotContain("Your cart is empty", shop.Page);
        shop.SignIn(member, "pw");
        shop.Get(CheckPage);
        Assert.Contains("Your cart is empty", shop.Page);
        Assert.DoesNotContain("Please sign in", shop.Page);
    }

    [Fact]
    public void Enquiry_ShowsTheErrorWhenTheMailCannotBeSent()
    {
        shop.SignIn(member, "pw");
        shop.Add(Product, Item(Company(), "Widget", 1m), "1");
        string mail = Path.Combine(Root, "src/App_Data/mail");
        // With the mail folder moved away, the send fails; parallel runs are turned off, so no
        // other test runs while the folder is gone.
        Directory.Move(mail, mail + ".aside");
        try
        {
            shop.Get(CheckPage);
        }
        finally
        {
            // Get throws if the page neither loads nor redirects, so the folder is put back in
            // finally.
            Directory.Move(mail + ".aside", mail);
        }
        Assert.Contains("An error has occured while trying to send your email.", shop.Page);
        shop.Get(Cart);
        // A failed send leaves the cart as it was.
        Assert.Contains("Widget", shop.Page);
    }
}
