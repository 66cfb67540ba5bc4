using System.Net;
using System.Text.RegularExpressions;
using MySqlConnector;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A shopper's browser on the site that ./start.sh serves, and the shop's database.
/// </summary>
public sealed class Shop
{
    public const string Cart = "/_Cart/CheckOut.aspx", CheckPage = "/_Cart/CheckPage.aspx";
    public const string Product = "/_Products/Product.aspx", ServicePage = "/_Services/Service.aspx";
    public static readonly string Root = FindRoot();
    private const string Database = "Server=127.0.0.1;Port=3306;Database=bralafen;User ID=bralafen;Password=bralafen";

    private readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false })
    {
        BaseAddress = new Uri("http://127.0.0.1:8080")
    };
    private string path;

    /// <summary>The last page's HTML (set it to post an older copy of a page), and where its redirect leads.</summary>
    public string Page { get; set; }
    public string Location { get; private set; }

    public string Total => Regex.Match(Page, "lblTotal\">([^<]*)<").Groups[1].Value;
    public int Rows => Regex.Matches(Page, @"\$btnDelete""").Count;
    /// <summary>The rows' line prices; the total stands right after a tag.</summary>
    public string[] Prices => Regex.Matches(Page, @"\sR \d+\.\d\d").Select(m => m.Value.Trim()).ToArray();

    public string Get(string url)
    {
        path = url;
        return Read(http.GetAsync(url).Result);
    }

    /// <summary>
    /// Posts the last page's form as a browser does: its hidden and text fields, the event target,
    /// then the given fields (a clicked button's name and value among them).
    /// </summary>
    public string Post(string target, params string[] nameValues)
    {
        var form = new Dictionary<string, string>();
        foreach (Match input in Regex.Matches(Page, "<input[^>]*>"))
        {
            string type = Attribute(input.Value, "type");
            if (type == "hidden" || type == "text" || type == "password")
            {
                form[Attribute(input.Value, "name")] = Attribute(input.Value, "value") ?? "";
            }
        }
        form["__EVENTTARGET"] = target;
        for (int i = 0; i < nameValues.Length; i += 2)
        {
            form[nameValues[i]] = nameValues[i + 1];
        }
        return Read(http.PostAsync(path, new FormUrlEncodedContent(form)).Result);
    }

    public void Add(string page, int id, string qty)
    {
        Get(page + "?ID=" + id);
        Post("", "ctl00$Main$txtQuantity", qty, "ctl00$Main$btnAddCart", "Add to cart");
    }

    public void SignIn(string user, string password)
    {
        Get("/Login.aspx");
        Post("", "Login1$UserName", user, "Login1$Password", password, "Login1$LoginButton", "Log In");
        Assert.NotNull(Location);
    }

    /// <summary>Posts a button of the cart's row index (0 to 5) in "rptProducts" or "rptServices".</summary>
    public void RowButton(string list, int row, string button, params string[] nameValues)
    {
        string prefix = "ctl00$Main$" + list + "$ctl0" + row + "$";
        Post("", nameValues.Select((value, i) => i % 2 == 0 ? prefix + value : value)
            .Concat(button == "imgbtnPhoto" ? new[] { prefix + button + ".x", "5", prefix + button + ".y", "5" } : new[] { prefix + button, "x" }).ToArray());
    }

    public static int Insert(string sql, params object[] values) =>
        Run(sql, values, command => { command.ExecuteNonQuery(); return (int)command.LastInsertedId; });

    public static List<object[]> Select(string sql, params object[] values) => Run(sql, values, command =>
    {
        using var reader = command.ExecuteReader();
        var rows = new List<object[]>();
        while (reader.Read())
        {
            var row = new object[reader.FieldCount];
            reader.GetValues(row);
            rows.Add(row);
        }
        return rows;
    });

    private static T Run<T>(string sql, object[] values, Func<MySqlCommand, T> run)
    {
        using var connection = new MySqlConnection(Database);
        connection.Open();
        using var command = new MySqlCommand(sql, connection);
        for (int i = 0; i < values.Length; i++)
        {
            command.Parameters.AddWithValue("@p" + i, values[i]);
        }
        return run(command);
    }

    public static int Company() => Insert("INSERT INTO LegalEntity (ContactEmail) VALUES (@p0)", Guid.NewGuid().ToString("N") + "@supplier.test");

    /// <summary>A stock item; a special price of the item runs from start to end days from today.</summary>
    public static int Item(int company, string name, decimal price, decimal? special = null, int start = -1, int end = 1) =>
        Insert("INSERT INTO StockItem (LegalEntityId, Name, SellingPricePerUnit, CostPerUnit, SpecialPrice, SpecialStart, SpecialEnd) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
            company, name, price, price / 2, special, DateTime.Today.AddDays(start), DateTime.Today.AddDays(end));

    public static int Service(int company, string name, decimal price) =>
        Insert("INSERT INTO Service (LegalEntityId, Name, Price) VALUES (@p0, @p1, @p2)", company, name, price);

    /// <summary>A photo row of an item ("Photo") or a service ("PhotoService"), with its file when withFile.</summary>
    public static void Photo(string table, int id, bool withFile)
    {
        string name = Guid.NewGuid().ToString("N") + ".png";
        Insert("INSERT INTO " + table + " (" + (table == "Photo" ? "ItemId" : "ServiceId") + ", Filename, Path) VALUES (@p0, @p1, @p2)", id, name, "~/Uploads/" + id + "/" + name);
        if (withFile)
        {
            Directory.CreateDirectory(Path.Combine(Root, "src/Uploads", id.ToString()));
            File.Copy(Path.Combine(Root, "tests/photo.png"), Path.Combine(Root, "src/Uploads", id.ToString(), name));
        }
    }

    /// <summary>The mail file sent to the company's contact address.</summary>
    public static string Mail(int company)
    {
        string to = "To: " + Select("SELECT ContactEmail FROM LegalEntity WHERE LegalEntityId = @p0", company)[0][0];
        return Directory.GetFiles(Path.Combine(Root, "src/App_Data/mail")).Select(File.ReadAllText).Single(mail => mail.Contains(to));
    }

    private string Read(HttpResponseMessage response)
    {
        Location = response.Headers.Location?.ToString();
        Page = response.Content.ReadAsStringAsync().Result;
        Assert.True(response.StatusCode == HttpStatusCode.OK || Location != null, Page);
        return Page;
    }

    private static string Attribute(string tag, string name)
    {
        Match match = Regex.Match(tag, name + "=\"([^\"]*)\"");
        return match.Success ? WebUtility.HtmlDecode(match.Groups[1].Value) : null;
    }

    private static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "src/Web.config")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        return dir;
    }
}
