/*
 * Holds one product on the client: an ID key, a name, a nullable price, a stock flag and a
 * nullable CategoryID foreign key, plus a Category reference resolved through an EntityRef
 * filtered on that key. Setting Category removes the product from the old category's Products,
 * copies the new category's ID into CategoryID (or clears it to null), and then adds the product
 * to the new category's Products. This keeps both ends of the association consistent with
 * Category's attach and detach callbacks. Scalar setters follow the same sequence of hook,
 * changing notice, validation, write, changed notice and hook, and they skip all of it when the
 * value is unchanged.
 */
namespace ProductRiaLib.Web.Models
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Runtime.Serialization;
    using System.ServiceModel.DomainServices.Client;
    using System.Windows;

    [DataContract(Namespace="http://schemas.datacontract.org/2004/07/ProductRiaLib.Web.Models")]
    public sealed partial class Product : Entity
    {
        private EntityRef<Category> _category;

        private Nullable<int> _categoryID;

        private bool _outOfStock;

        private int _productID;

        private string _productName;

        private Nullable<decimal> _unitPrice;

        #region Extensibility Method Definitions

        partial void OnCreated();
        partial void OnCategoryIDChanged();
        partial void OnCategoryIDChanging(Nullable<int> value);
        partial void OnOutOfStockChanged();
        partial void OnOutOfStockChanging(bool value);
        partial void OnProductIDChanged();
        partial void OnProductIDChanging(int value);
        partial void OnProductNameChanged();
        partial void OnProductNameChanging(string value);
        partial void OnUnitPriceChanged();
        partial void OnUnitPriceChanging(Nullable<decimal> value);

        #endregion
        public Product()
        {
            this.OnCreated();
        }

        [Association("Category_Product", "CategoryID", "CategoryID", IsForeignKey=true)]
        public Category Category
        {
            get
            {
                if ((this._category == null))
                {
                    // Created lazily; the setter relies on the getter call at its start to make
                    // sure this field exists before it is dereferenced.
                    this._category = new EntityRef<Category>(this, "Category", this.FilterCategory);
                }
                return this._category.Entity;
            }
            set
            {
                Category previous = this.Category;
                if ((Category != value))
                {
                    this.ValidateProperty("Category", value);
                    if ((Category != null))
                    {
                        // The entity is cleared before the Remove call because Remove runs
                        // Category's detach callback, which sets this property to null again;
                        // since the getter already returns null, that nested call finds no change
                        // and returns at once.
                        this._category.Entity = null;
                        previous.Products.Remove(this);
                    }
                    if ((value != null))
                    {
                        // For example, moving from category 1 to category 5 sets CategoryID to 5
                        // before the reference itself changes.
                        this.CategoryID = value.CategoryID;
                    }
                    else
                    {
                        // Clearing the reference also clears the foreign key to null.
                        this.CategoryID = default(Nullable<int>);
                    }
                    this._category.Entity = value;
                    if ((value != null))
                    {
                        // Add runs Category's attach callback, which assigns this property again;
                        // the reference already equals value, so the nested call does nothing.
                        value.Products.Add(this);
                    }
                    this.RaisePropertyChanged("Category");
                }
            }
        }

        [DataMember()]
        [RoundtripOriginal()]
        public Nullable<int> CategoryID
        {
            get
            {
                return this._categoryID;
            }
            set
            {
                // Nullable comparison: null and null count as equal, so nothing is raised, while
                // null and 3 differ.
                if ((this._categoryID != value))
                {
                    this.OnCategoryIDChanging(value);
                    this.RaiseDataMemberChanging("CategoryID");
                    this.ValidateProperty("CategoryID", value);
                    this._categoryID = value;
                    this.RaiseDataMemberChanged("CategoryID");
                    this.OnCategoryIDChanged();
                }
            }
        }
        [DataMember()]
        public bool OutOfStock
        {
            get
            {
                return this._outOfStock;
            }
            set
            {
                if ((this._outOfStock != value))
                {
                    this.OnOutOfStockChanging(value);
                    this.RaiseDataMemberChanging("OutOfStock");
                    this.ValidateProperty("OutOfStock", value);
                    this._outOfStock = value;
                    this.RaiseDataMemberChanged("OutOfStock");
                    this.OnOutOfStockChanged();
                }
            }
        }
        [DataMember()]
        [Editable(false, AllowInitialValue=true)]
        [Key()]
        [RoundtripOriginal()]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ProductID
        {
            get
            {
                return this._productID;
            }
            set
            {
                if ((this._productID != value))
                {
                    // Like Category's key, the ID is validated first and raises only a plain
                    // property-changed notice.
                    this.ValidateProperty("ProductID", value);
                    this.OnProductIDChanging(value);
                    this._productID = value;
                    this.RaisePropertyChanged("ProductID");
                    this.OnProductIDChanged();
                }
            }
        }
        [DataMember()]
        [StringLength(4000)]
        public string ProductName
        {
            get
            {
                return this._productName;
            }
            set
            {
                if ((this._productName != value))
                {
                    this.OnProductNameChanging(value);
                    this.RaiseDataMemberChanging("ProductName");
                    this.ValidateProperty("ProductName", value);
                    this._productName = value;
                    this.RaiseDataMemberChanged("ProductName");
                    this.OnProductNameChanged();
                }
            }
        }
        [DataMember()]
        public Nullable<decimal> UnitPrice
        {
            get
            {
                return this._unitPrice;
            }
            set
            {
                if ((this._unitPrice != value))
                {
                    this.OnUnitPriceChanging(value);
                    this.RaiseDataMemberChanging("UnitPrice");
                    this.ValidateProperty("UnitPrice", value);
                    this._unitPrice = value;
                    this.RaiseDataMemberChanged("UnitPrice");
                    this.OnUnitPriceChanged();
                }
            }
        }

        private bool FilterCategory(Category entity)
        {
            // A product whose CategoryID is null resolves to no category, even when a loaded
            // category has a matching default ID.
            return ((entity.CategoryID == this.CategoryID) 
                        && this.CategoryID.HasValue);
        }
        public override object GetIdentity()
        {
            // Returns the boxed key, so two products with the same ProductID share the same
            // identity.
            return this._productID;
        }
    }
}
