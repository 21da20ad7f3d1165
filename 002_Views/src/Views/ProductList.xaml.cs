/*
 * The main view lists the products of the category chosen in a combo box. Through one shared
 * ProductDomainContext the user can add, delete or save edits to products. A placeholder category
 * with ID -1 sits in the context's category set until the first submit removes it. Buttons are
 * enabled in steps: Add after a category selection, and Save and Delete after a grid selection.
 * Adding goes through AddProductWindow, whose AddEvent hands back the entered values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ProductRiaLib.Web.Services;
using ProductRiaLib.Web.Models;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System.Linq;

namespace ProductApp.Views
{
    public partial class ProductList : UserControl
    {
        AddProductWindow addProductWindow;
        ProductDomainContext ctx;
        /// <summary>
        /// The ID -1 lets categoryCombo_SelectionChanged skip loading for it and lets
        /// addButton_Click recognise it.
        /// </summary>
        Category comboDefault = new Category { CategoryID = -1, CategoryName = "Please Select" };
        /// <summary>
        /// Set by dataGrid1_RowEditEnded; saveButton_Click submits only when it is true.
        /// </summary>
        bool rowEdited = false;

        public ProductList()
        {
            InitializeComponent();
            ctx = new ProductDomainContext();
            ctx.Load(ctx.GetCategoriesQuery());
            // The placeholder is added to the same entity set the combo is bound to, so it appears
            // as a selectable item.
            ctx.Categories.Add(comboDefault);
            categoryCombo.ItemsSource = ctx.Categories;
            categoryCombo.DisplayMemberPath = "CategoryName";
            categoryCombo.SelectedValuePath = "CategoryID";
            categoryCombo.SelectedIndex = 0;
            addButton.IsEnabled = false;
            saveButton.IsEnabled = false;
            deleteButton.IsEnabled = false;
        }

        private void addButton_Click(object sender, RoutedEventArgs e)
        {
            List<string> cat = new List<string>();
            foreach(Category c in ctx.Categories)
            {
                // Blanking the name makes AddProductWindow treat this entry as no category. This
                // renames the shared placeholder object itself.
                if (c.CategoryID == -1) c.CategoryName = "";
                cat.Add(c.CategoryName);
            }
            addProductWindow = new AddProductWindow(cat);
            // The name list follows the order of ctx.Categories, so the same index selects the
            // same category. Because the list is disabled, this choice fixes the product's
            // category.
            addProductWindow.categoryList.SelectedIndex = categoryCombo.SelectedIndex;
            addProductWindow.Show();
            // The handler is attached after Show, but AddEvent is only raised on an OK click.
            addProductWindow.AddEvent += new EventHandler(addProductWindow_AddEvent);
        }

        void addProductWindow_AddEvent(object sender, EventArgs e)
        {
            AddProductWindow win = sender as AddProductWindow;
            // The category is found by name; duplicates resolve to the first match, and no match
            // gives null.
            Category selCat = ctx.Categories.Where(c => c.CategoryName == win.SelectedCategory).FirstOrDefault();
            Product prod = new Product { ProductName = win.ProductName, UnitPrice = win.Price, Category=selCat };
            ctx.Products.Add(prod);
            dataGrid1.SelectedItem = prod;
            // The placeholder is removed before submitting, so it is not sent as a new category
            // with the other changes.
            if (categoryCombo.Items[0].Equals(comboDefault))
                ctx.Categories.Remove(comboDefault);
            ctx.SubmitChanges();
            MessageBox.Show("The product has been added.");
        }

        

        private void saveButton_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid1.SelectedItem != null)
            {
                // Only a finished row edit counts as a change. A bare selection enables Save
                // without submitting anything.
                if (rowEdited)
                {
                    if (categoryCombo.Items[0].Equals(comboDefault))
                        ctx.Categories.Remove(comboDefault);
                    ctx.SubmitChanges();
                    MessageBox.Show("The change has been saved.");
                }
            }
        }

        private void deleteButton_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid1.SelectedItem != null)
            {
                MessageBoxResult res = MessageBox.Show("Do you really want to delete the product?", 
                                                       "Delete Confirmation",
                                                       MessageBoxButton.OKCancel);
                if (res == MessageBoxResult.OK)
                {
                    Product prod = dataGrid1.SelectedItem as Product;
                    ctx.Products.Remove(prod);
                    if (categoryCombo.Items[0].Equals(comboDefault))
                        ctx.Categories.Remove(comboDefault);
                    ctx.SubmitChanges();
                    MessageBox.Show("The product has been deleted.");
                }
            }
        }

        private void categoryCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The grid is emptied first, so choosing the placeholder (ID -1) or nothing leaves it
            // empty.
            ctx.Products.Clear();
            Category selCat = (Category)categoryCombo.SelectedItem;
            if (selCat != null && selCat.CategoryID > 0)
            {
                ctx.Load(ctx.GetCategorizedProductQuery(selCat.CategoryID));
            }
            dataGrid1.ItemsSource = ctx.Products;
            addButton.IsEnabled = true;
            saveButton.IsEnabled = false;
            deleteButton.IsEnabled = false;
        }
        
        
        /// <summary>
        /// Any change of grid selection enables Save and Delete; each handler checks for a null
        /// selection itself.
        /// </summary>
        private void dataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            saveButton.IsEnabled = true;
            deleteButton.IsEnabled = true;
        }

        private void dataGrid1_RowEditEnded(object sender, DataGridRowEditEndedEventArgs e)
        {
            rowEdited = true;
        }
    }
}
