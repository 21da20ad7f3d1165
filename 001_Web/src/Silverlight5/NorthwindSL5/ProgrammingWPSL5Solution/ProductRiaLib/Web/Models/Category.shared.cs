/*
 * Holds one category on the client: a key ID, a name, and a lazily built collection of the
 * products whose CategoryID matches its own. Each property setter does nothing when the value is
 * unchanged; otherwise it validates the value, stores it and raises change notifications so the
 * Entity base class can track the edit. Partial hooks run just before and just after each change.
 * The Products collection is tied to each product's Category property through attach and detach
 * callbacks, so adding or removing a product through either side keeps both sides consistent.
 */
namespace ProductRiaLib.Web.Models
{
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Runtime.Serialization;
    using System.ServiceModel.DomainServices.Client;
    using System.Windows;

    [DataContract(Namespace="http://schemas.datacontract.org/2004/07/ProductRiaLib.Web.Models")]
    public sealed partial class Category : Entity
    {
        /// <summary>
        /// GetIdentity returns this field directly, so the entity's identity is always the current
        /// key value.
        /// </summary>
        private int _categoryID;

        private string _categoryName;

        private EntityCollection<Product> _products;

        #region Extensibility Method Definitions

        partial void OnCreated();
        partial void OnCategoryIDChanged();
        partial void OnCategoryIDChanging(int value);
        partial void OnCategoryNameChanged();
        partial void OnCategoryNameChanging(string value);

        #endregion
        public Category()
        {
            this.OnCreated();
        }

        [DataMember()]
        [Editable(false, AllowInitialValue=true)]
        [Key()]
        [RoundtripOriginal()]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int CategoryID
        {
            get
            {
                return this._categoryID;
            }
            set
            {
                if ((this._categoryID != value))
                {
                    // Validation comes before the hook and the write, so a value that fails
                    // validation leaves the old key in place; the key raises plain
                    // property-changed rather than the data-member events used by CategoryName.
                    this.ValidateProperty("CategoryID", value);
                    this.OnCategoryIDChanging(value);
                    this._categoryID = value;
                    this.RaisePropertyChanged("CategoryID");
                    this.OnCategoryIDChanged();
                }
            }
        }
        [DataMember()]
        [StringLength(4000)]
        public string CategoryName
        {
            get
            {
                return this._categoryName;
            }
            set
            {
                if ((this._categoryName != value))
                {
                    this.OnCategoryNameChanging(value);
                    // Order for data members is: hook, changing notice, validation, write, changed
                    // notice, hook.
                    this.RaiseDataMemberChanging("CategoryName");
                    this.ValidateProperty("CategoryName", value);
                    this._categoryName = value;
                    this.RaiseDataMemberChanged("CategoryName");
                    this.OnCategoryNameChanged();
                }
            }
        }

        [Association("Category_Product", "CategoryID", "CategoryID")]
        public EntityCollection<Product> Products
        {
            get
            {
                // Created on first read and then cached; the filter selects matching products, and
                // the two callbacks run when products are added to or removed from the collection.
                if ((this._products == null))
                {
                    this._products = new EntityCollection<Product>(this, "Products", this.FilterProducts, this.AttachProducts, this.DetachProducts);
                }
                return this._products;
            }
        }

        private void AttachProducts(Product entity)
        {
            // Goes through the Product.Category setter, which also copies this category's key into
            // the product's CategoryID.
            entity.Category = this;
        }

        private void DetachProducts(Product entity)
        {
            entity.Category = null;
        }

        private bool FilterProducts(Product entity)
        {
            // For example, a category with ID 3 matches a product whose CategoryID is 3; a product
            // with a null CategoryID matches no category.
            return ((entity.CategoryID == this.CategoryID) 
                        && entity.CategoryID.HasValue);
        }
        public override object GetIdentity()
        {
            return this._categoryID;
        }
    }
}
