/*
 * Exposes the products database through domain-service conventions. The three Get methods answer
 * queries. The Insert, Update and Delete methods only stage changes on the shared context, and
 * PersistChangeSet writes everything staged in one SaveChanges call. The hosting code runs every
 * operation of a submit first and then PersistChangeSet, so the batch is saved together or not at
 * all.
 */
namespace ProductRiaLib.Web.Services
{
    using System.Linq;
    using System.ServiceModel.DomainServices.Server;
    using ProductRiaLib.Web.Models;

    public class ProductDomainService : DomainService
    {
        private readonly ProductDbContext db;

        public ProductDomainService(ProductDbContext db)
        {
            this.db = db;
        }

        public IQueryable<Category> GetCategories()
        {
            return this.db.Categories;
        }

        /// <summary>
        /// CategoryID is nullable, so products without a category never match any categoryId.
        /// </summary>
        public IQueryable<Product> GetCategorizedProduct(int categoryId)
        {
            return this.db.Products.Where(p => p.CategoryID == categoryId);
        }

        public IQueryable<Product> GetProducts()
        {
            return this.db.Products;
        }

        public void InsertCategory(Category category)
        {
            this.db.Categories.Add(category);
        }

        public void UpdateCategory(Category category)
        {
            this.db.Categories.Update(category);
        }

        public void DeleteCategory(Category category)
        {
            this.db.Categories.Remove(category);
        }

        public void InsertProduct(Product product)
        {
            this.db.Products.Add(product);
        }

        public void UpdateProduct(Product product)
        {
            this.db.Products.Update(product);
        }

        public void DeleteProduct(Product product)
        {
            this.db.Products.Remove(product);
        }

        protected override void PersistChangeSet()
        {
            this.db.SaveChanges();
        }
    }
}
