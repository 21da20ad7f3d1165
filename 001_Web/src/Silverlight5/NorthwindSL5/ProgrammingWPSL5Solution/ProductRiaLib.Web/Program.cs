/*
 * Registers the Entity Framework Core context with SQLite in ASP.NET Core dependency injection,
 * and publishes the domain service's HTTP endpoints.
 */
namespace ProductRiaLib.Web
{
    using System.ServiceModel.DomainServices.Server;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.Extensions.DependencyInjection;
    using ProductRiaLib.Web.Models;
    using ProductRiaLib.Web.Services;

    // The web server: creates the SQLite database (setting "Database", default products.db) if absent and serves
    // ProductDomainService on the address given with --urls.
    public static class Program
    {
        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        /// <summary>
        /// Returns the configured app without starting it, so a caller can choose when to run it.
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Services.AddDbContext<ProductDbContext>(options => options.UseSqlite("Data Source=" + (builder.Configuration["Database"] ?? "products.db")));
            var app = builder.Build();
            // The context is a scoped service, so a scope is opened to get one. EnsureCreated
            // builds the schema and seed rows only when the database does not exist yet. An
            // existing file is left as it is, even if the model has changed since.
            using (var scope = app.Services.CreateScope())
            {
                scope.ServiceProvider.GetRequiredService<ProductDbContext>().Database.EnsureCreated();
            }
            app.MapDomainService<ProductDomainService>();
            return app;
        }
    }
}
