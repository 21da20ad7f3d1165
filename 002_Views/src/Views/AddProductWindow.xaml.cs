/*
 * A child dialog that collects a new product's name, price and category. The OK button stays
 * disabled until all three are filled in. On OK the price text is checked and parsed, the values
 * are stored in the public properties, the dialog closes, and AddEvent tells the owner to read
 * them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Text.RegularExpressions;

namespace ProductApp.Views
{
    public partial class AddProductWindow : ChildWindow
    {
        public event EventHandler AddEvent;
        public string ProductName { get; set; }
        public decimal Price { get; set; }
        public IEnumerable<string> Categories { get; set; }
        public string SelectedCategory { get; set; }

        public AddProductWindow(IEnumerable<string> categories)
        {
            InitializeComponent();
            Categories = categories;
            categoryList.ItemsSource = Categories;
            // The category list is disabled, so the user cannot change it; the owner sets its
            // SelectedIndex after construction.
            categoryList.IsEnabled = false;
            OKButton.IsEnabled = false;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            ProductName = productName.Text;
            // Accepts an optional minus, digits and an optional fraction after '.' or ','. The
            // lookahead requires at least one digit, so "12.50" passes while "abc" or "-" fail.
            if (Regex.IsMatch(unitPrice.Text, @"^-?(?=[.,]?\d)\d*[0-9]?(|\.\d*[0-9]|,\d*[0-9])?$"))
            {
                Price = Convert.ToDecimal(unitPrice.Text);
            }
            else
            {
                MessageBox.Show("Invalid Price");
                // The red background marks the bad entry until unitPrice_GotFocus resets it.
                unitPrice.Background = new SolidColorBrush(Colors.Red); ;
                return;
            }
            SelectedCategory = categoryList.SelectedItem as string;

            // Setting DialogResult closes the window before AddEvent is raised.
            DialogResult = true;

            // The window is passed as sender so the handler can read ProductName, Price and
            // SelectedCategory.
            AddEvent(this, new EventArgs());
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void productName_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckForOKButton();
        }

        private void unitPrice_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckForOKButton();
        }
        
        private void unitPrice_GotFocus(object sender, RoutedEventArgs e)
        {
            unitPrice.Background = new SolidColorBrush(Colors.White);
        }
        
        private void categoryList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CheckForOKButton();
        }

        /// <summary>
        /// OK is enabled only when name and price are non-empty and the selected category is a
        /// non-empty string. An item whose name is "" therefore counts as no category.
        /// </summary>
        private void CheckForOKButton()
        {
            if (productName.Text == "" || unitPrice.Text == "" || string.IsNullOrEmpty(categoryList.SelectedItem as string))
            {
                OKButton.IsEnabled = false;
            }
            else
            {
                OKButton.IsEnabled = true;
            }
        }
    }
}
