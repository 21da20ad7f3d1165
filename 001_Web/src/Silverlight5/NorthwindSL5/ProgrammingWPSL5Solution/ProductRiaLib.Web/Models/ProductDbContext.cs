/*
 * An Entity Framework Core context over the category and product tables. OnModelCreating seeds
 * three categories and six products as model data, so that creating the database writes them as
 * its first rows.
 */
namespace ProductRiaLib.Web.Models
{
    using Microsoft.EntityFrameworkCore;

    public class ProductDbContext : DbContext
    {
        public ProductDbContext(DbContextOptions<ProductDbContext> options) : base(options)
        {
        }

        public DbSet<Category> Categories { get; set; }

        public DbSet<Product> Products { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Category>().HasData(
                new Category { CategoryID = 1, CategoryName = "Beverages" },
                new Category { CategoryID = 2, CategoryName = "Condiments" },
                new Category { CategoryID = 3, CategoryName = "Confections" });
            // Each product's CategoryID must match one of the seeded category ids (1 to 3).
            // HasData needs explicit key values, so these ids are fixed here rather than
            // generated. Only product 4 sets OutOfStock; the others keep the default false.
            modelBuilder.Entity<Product>().HasData(
                new Product { ProductID = 1, ProductName = "Chai", UnitPrice = 18m, CategoryID = 1 },
                new Product { ProductID = 2, ProductName = "Chang", UnitPrice = 19m, CategoryID = 1 },
                new Product { ProductID = 3, ProductName = "Aniseed Syrup", UnitPrice = 10m, CategoryID = 2 },
                new Product { ProductID = 4, ProductName = "Chef Anton's Gumbo Mix", UnitPrice = 21.35m, OutOfStock = true, CategoryID = 2 },
                new Product { ProductID = 5, ProductName = "Pavlova", UnitPrice = 17.45m, CategoryID = 3 },
                new Product { ProductID = 6, ProductName = "Teatime Chocolate Biscuits", UnitPrice = 9.2m, CategoryID = 3 });
        }
    }
}
