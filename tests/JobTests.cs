/*
 * Drives the client through SilverlightHost with text commands, such as show, select, click, type,
 * edit, and OK or Cancel to answer a message box. Tests check the printed screen, the message
 * boxes and, through ServerFixture, what the database holds. All tests in the class share one
 * server and database.
 */
using System.IO;
using System.Linq;
using System.Windows.Interop;
using Xunit;

namespace ProductApp.Tests
{
    // Each job as a person types it into the host, through the real App, against the running server.
    public class JobTests : IClassFixture<ServerFixture>
    {
        readonly ServerFixture server;

        public JobTests(ServerFixture server) { this.server = server; }

        string Run(string commands, string pageAddress = null)
        {
            var output = new StringWriter();
            // The host must return 0 in every test, even when the server is unreachable.
            Assert.Equal(0, SilverlightHost.Run(new App(), pageAddress ?? this.server.Url, new StringReader(commands), output));
            return output.ToString();
        }

        /// <summary>
        /// Message boxes print as lines starting with their title in brackets, so an empty title
        /// shows as "[]".
        /// </summary>
        static string[] Messages(string output) => output.Split('\n').Where(l => l.StartsWith("[")).ToArray();

        [Fact]
        public void StartListsPleaseSelectFirstAndDisablesTheButtons()
        {
            var output = this.Run("show");
            // In a listing, " * " marks the selected item and three spaces mark the others, so the
            // placeholder starts selected.
            Assert.Contains("categoryCombo\n * Please Select\n   Beverages\n   Condiments\n   Confections\n", output);
            Assert.Contains("addButton [Add] disabled\nsaveButton [Save] disabled\ndeleteButton [Delete] disabled\n", output);
        }

        [Fact]
        public void BrowseShowsTheSelectedCategorysProducts()
        {
            var output = this.Run("select categoryCombo 2\nshow");
            Assert.Contains("   CategoryID=2 OutOfStock=True ProductID=4 ProductName=Chef Anton's Gumbo Mix UnitPrice=21.35\n", output);
            Assert.DoesNotContain("CategoryID=1", output);
            Assert.Contains("addButton [Add] enabled", output);
        }

        [Fact]
        public void AddChecksThePriceAndStoresTheProductInTheSelectedCategory()
        {
            var output = this.Run("select categoryCombo 1\nclick addButton\nshow\ntype productName Green Tea\nclick OKButton\n"
                + "type unitPrice abc\nclick OKButton\nshow\ntype unitPrice -\nclick OKButton\ntype unitPrice 1x5\nclick OKButton\ntype unitPrice 4.5\nclick OKButton\nshow");
            // The window opens with OK disabled, empty white fields, and the current category
            // preselected below an empty placeholder entry.
            Assert.Contains("OKButton [OK] disabled\nproductName \"\" White\nunitPrice \"\" White\ncategoryList\n   \n * Beverages\n", output);
            Assert.Contains("OKButton is disabled", output);
            Assert.Contains("unitPrice \"abc\" Red", output);
            // OK with only a name gives a host notice, not a message box. "abc", "-" and "1x5"
            // each give Invalid Price, and only "4.5" closes the window.
            Assert.Equal(new[] { "[Add Product] opened", "[] Invalid Price", "[] Invalid Price", "[] Invalid Price", "[Add Product] closed", "[] The product has been added." }, Messages(output));
            // The server assigns the new key, so it is read back from the database.
            var id = this.server.Stored(db => db.Products.Single(p => p.ProductName == "Green Tea" && p.CategoryID == 1 && p.UnitPrice == 4.5m).ProductID);
            // The new row ends up selected, which also enables Save and Delete.
            Assert.EndsWith($" * CategoryID=1 OutOfStock=False ProductID={id} ProductName=Green Tea UnitPrice=4.5\naddButton [Add] enabled\nsaveButton [Save] enabled\ndeleteButton [Delete] enabled\n", output);
        }

        [Fact]
        public void SaveStoresTheEditedProduct()
        {
            var output = this.Run("select categoryCombo 2\nselect dataGrid1 0\nedit dataGrid1 ProductName Anise Syrup\nedit dataGrid1 UnitPrice 11.25\nclick saveButton");
            Assert.Equal(new[] { "[] The change has been saved." }, Messages(output));
            var saved = this.server.Stored(db => db.Products.Find(3));
            Assert.Equal(("Anise Syrup", 11.25m), (saved.ProductName, saved.UnitPrice));
        }

        [Fact]
        public void DeleteAsksAndRemovesTheProductOnlyOnOK()
        {
            // The first confirmation, answered Cancel, must leave product 5; only the second,
            // answered OK, deletes it.
            var output = this.Run("select categoryCombo 3\nselect dataGrid1 0\nclick deleteButton\nCancel\nclick deleteButton\nOK\nshow");
            var ask = "[Delete Confirmation] Do you really want to delete the product?";
            Assert.Equal(new[] { ask, ask, "[] The product has been deleted." }, Messages(output));
            // Only the grid from the last show is searched, since earlier listings still hold
            // Pavlova.
            Assert.DoesNotContain("Pavlova", output.Substring(output.LastIndexOf("dataGrid1")));
            Assert.Null(this.server.Stored(db => db.Products.Find(5)));
            // The placeholder exists only in the client's list and is never stored as a category.
            Assert.DoesNotContain("Please Select", this.server.Stored(db => db.Categories.Select(c => c.CategoryName).ToList()));
        }

        [Fact]
        public void ErrorWindowShowsAFailedLoad()
        {
            // Nothing listens on a fresh free port, so the load is refused and the Error window
            // shows the message and stack trace.
            var output = this.Run("show", "http://127.0.0.1:" + ServerFixture.FreePort() + "/");
            Assert.Equal(new[] { "[Error] opened" }, Messages(output));
            Assert.Contains("ErrorTextBox \"Connection refused", output);
            Assert.Contains("   at System.ServiceModel.DomainServices.Client.DomainContext", output);
        }
    }
}
