/*
 * Uses the client's ProductDomainContext directly against the fixture's server to check loading
 * one category or all, merging into entities already loaded, and submitting inserts, updates,
 * deletes and a conflicting change.
 */
using System;
using System.Linq;
using System.Threading;
using ProductRiaLib.Web.Models;
using ProductRiaLib.Web.Services;
using Xunit;

namespace ProductApp.Tests
{
    public class LibraryTests : IClassFixture<ServerFixture>
    {
        readonly ServerFixture server;

        public LibraryTests(ServerFixture server) { this.server = server; }

        // Without a SynchronizationContext, loads and submits run at once.
        ProductDomainContext Context()
        {
            SynchronizationContext.SetSynchronizationContext(null);
            return new ProductDomainContext(new Uri(this.server.Service));
        }

        [Fact]
        public void LoadsOneCategoryOrAllAndKeepsAnEntityAlreadyLoaded()
        {
            var ctx = this.Context();
            ctx.Load(ctx.GetCategorizedProductQuery(2));
            // Category 2 holds exactly two products.
            Assert.Equal(new int?[] { 2, 2 }, ctx.Products.Select(p => p.CategoryID));
            var edited = ctx.Products.First();
            edited.ProductName = "Edited here";
            // Loading all products afterwards keeps the same edited instance and its unsaved name,
            // while the count still matches the database.
            ctx.Load(ctx.GetProductsQuery());
            Assert.Equal(this.server.Stored(db => db.Products.Count()), ctx.Products.Count());
            Assert.Same(edited, ctx.Products.Single(p => p.ProductName == "Edited here"));
        }

        [Fact]
        public void SubmitStoresNewEditedAndRemovedProducts()
        {
            var ctx = this.Context();
            ctx.Load(ctx.GetCategorizedProductQuery(3));
            ctx.Products.First().UnitPrice = 20m;
            ctx.Products.Remove(ctx.Products.Last());
            var added = new Product { ProductName = "Tunnbröd", UnitPrice = 9m, CategoryID = 3 };
            ctx.Products.Add(added);
            ctx.SubmitChanges();
            // The second submit has no pending changes and must leave the stored result as the
            // first left it.
            ctx.SubmitChanges();
            // The key assigned by the server is copied back into the added entity.
            Assert.NotEqual(0, added.ProductID);
            // After the last product is removed, ordering by key leaves the repriced first
            // product, then the new one.
            Assert.Equal(new[] { ("Pavlova", 20m), ("Tunnbröd", 9m) },
                this.server.Stored(db => db.Products.Where(p => p.CategoryID == 3).ToList()).OrderBy(p => p.ProductID).Select(p => (p.ProductName, p.UnitPrice.Value)));
        }

        [Fact]
        public void AFailedSubmitThrowsTheServersMessage()
        {
            var ctx = this.Context();
            var other = this.Context();
            ctx.Load(ctx.GetCategorizedProductQuery(1));
            other.Load(other.GetCategorizedProductQuery(1));
            other.Products.Remove(other.Products.Last());
            // This deletes the row that ctx still holds, so ctx's update affects zero rows and the
            // server's message returns as an InvalidOperationException.
            other.SubmitChanges();
            ctx.Products.Last().ProductName = "Gone";
            var error = Assert.Throws<InvalidOperationException>(() => ctx.SubmitChanges());
            Assert.Contains("expected to affect 1 row(s), but actually affected 0 row(s)", error.Message);
        }
    }
}
