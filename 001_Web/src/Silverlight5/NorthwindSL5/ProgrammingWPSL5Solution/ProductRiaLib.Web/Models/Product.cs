/*
 * A product row with an id, a name, an optional price, an out-of-stock flag, and an optional
 * category given both by id and by reference.
 */
namespace ProductRiaLib.Web.Models
{
    public class Product
    {
        public int ProductID { get; set; }

        public string ProductName { get; set; }

        public decimal? UnitPrice { get; set; }

        public bool OutOfStock { get; set; }

        public int? CategoryID { get; set; }

        public Category Category { get; set; }
    }
}
