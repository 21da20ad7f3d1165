/*
 * Checks when the Add Product window enables its OK button as name, price and category change,
 * reading each control by its XAML name through FindName.
 */
using System.Windows.Controls;
using ProductApp.Views;
using Xunit;

namespace ProductApp.Tests
{
    public class AddProductWindowTests
    {
        [Fact]
        public void OkIsEnabledOnlyWithNamePriceAndACategoryNotThePlaceholder()
        {
            // The empty first entry is the placeholder, so index 0 must keep OK disabled while 1
            // and 2 are real categories.
            var window = new AddProductWindow(new[] { "", "Beverages", "Condiments" });
            var ok = (Button)window.FindName("OKButton");
            var name = (TextBox)window.FindName("productName");
            var category = (ComboBox)window.FindName("categoryList");
            category.SelectedIndex = 1;
            name.Text = "Tea";
            // Name and category are not enough; OK also waits for a price.
            Assert.False(ok.IsEnabled);
            ((TextBox)window.FindName("unitPrice")).Text = "2";
            Assert.True(ok.IsEnabled);
            category.SelectedIndex = 0;
            Assert.False(ok.IsEnabled);
            category.SelectedIndex = 2;
            Assert.True(ok.IsEnabled);
            name.Text = "";
            Assert.False(ok.IsEnabled);

            // Without the empty entry, index 0 is a real category and enables OK.
            var afterFirstSubmit = new AddProductWindow(new[] { "Beverages", "Condiments" });
            ((TextBox)afterFirstSubmit.FindName("productName")).Text = "Tea";
            ((TextBox)afterFirstSubmit.FindName("unitPrice")).Text = "2";
            ((ComboBox)afterFirstSubmit.FindName("categoryList")).SelectedIndex = 0;
            Assert.True(((Button)afterFirstSubmit.FindName("OKButton")).IsEnabled);
        }
    }
}
