/*
 * A product category with a numeric id, a name, and the products that belong to it.
 */
namespace ProductRiaLib.Web.Models
{
    using System.Collections.Generic;

    public class Category
    {
        public int CategoryID { get; set; }

        public string CategoryName { get; set; }

        public ICollection<Product> Products { get; set; }
    }
}
