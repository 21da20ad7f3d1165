#pragma warning disable 1591

namespace ProductRiaLib.Web.Services
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.DomainServices.Client;
    using System.ServiceModel.Web;
    using ProductRiaLib.Web.Models;


    /// <summary>
    /// The 'ProductDomainContext' class.
    /// </summary>
    public sealed partial class ProductDomainContext : DomainContext
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductDomainContext"/> class.
        /// </summary>
        public ProductDomainContext() : 
                this(new WebDomainClient<ProductDomainContext.IProductDomainServiceContract>(new System.Uri("ProductRiaLib-Web-Services-ProductDomainService.svc", System.UriKind.Relative)))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductDomainContext"/> class.
        /// </summary>
        public ProductDomainContext(System.Uri serviceUri) : 
                this(new WebDomainClient<ProductDomainContext.IProductDomainServiceContract>(serviceUri))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductDomainContext"/> class.
        /// </summary>
        public ProductDomainContext(DomainClient domainClient) : 
                base(domainClient)
        {
        }
        #endregion

        #region Partial Methods

        partial void OnCreated();

        #endregion

        #region Entity Set Properties


        /// <summary>
        /// Gets the set of <see cref="Category"/> entities that can be queried using this <see cref="DomainContext"/> instance.
        /// </summary>
        public EntitySet<ProductRiaLib.Web.Models.Category> Categories
        {
            get
            {
                return this.EntityContainer.GetEntitySet<ProductRiaLib.Web.Models.Category>();
            }
        }

        /// <summary>
        /// Gets the set of <see cref="Product"/> entities that can be queried using this <see cref="DomainContext"/> instance.
        /// </summary>
        public EntitySet<ProductRiaLib.Web.Models.Product> Products
        {
            get
            {
                return this.EntityContainer.GetEntitySet<ProductRiaLib.Web.Models.Product>();
            }
        }
        #endregion
        #region Invoke Members


        #endregion
        #region Query Methods

        /// <summary>
        /// Creates a new <see cref="EntityQuery{T}"/> that can be used to invoke the 'GetCategories' query.
        /// </summary>
        /// <returns>A new query that can be loaded.</returns>
        public EntityQuery<ProductRiaLib.Web.Models.Category> GetCategoriesQuery()
        {
            this.ValidateMethod("GetCategoriesQuery", null);
            return ((EntityQuery<ProductRiaLib.Web.Models.Category>)(this.CreateQuery<ProductRiaLib.Web.Models.Category>("GetCategories", null, false, true)));
        }

        /// <summary>
        /// Creates a new <see cref="EntityQuery{T}"/> that can be used to invoke the 'GetCategorizedProduct' query.
        /// </summary>
        /// <returns>A new query that can be loaded.</returns>
        public EntityQuery<ProductRiaLib.Web.Models.Product> GetCategorizedProductQuery(int categoryId)
        {
            System.Collections.Generic.Dictionary<string, object> parameters = new System.Collections.Generic.Dictionary<string, object>();
            parameters.Add("categoryId", categoryId);
            this.ValidateMethod("GetCategorizedProductQuery", parameters);
            return ((EntityQuery<ProductRiaLib.Web.Models.Product>)(this.CreateQuery<ProductRiaLib.Web.Models.Product>("GetCategorizedProduct", parameters, false, true)));
        }

        /// <summary>
        /// Creates a new <see cref="EntityQuery{T}"/> that can be used to invoke the 'GetProducts' query.
        /// </summary>
        /// <returns>A new query that can be loaded.</returns>
        public EntityQuery<ProductRiaLib.Web.Models.Product> GetProductsQuery()
        {
            this.ValidateMethod("GetProductsQuery", null);
            return ((EntityQuery<ProductRiaLib.Web.Models.Product>)(this.CreateQuery<ProductRiaLib.Web.Models.Product>("GetProducts", null, false, true)));
        }

        #endregion
        #region Entity Containers

        protected override EntityContainer CreateEntityContainer()
        {
            return new ProductDomainContextEntityContainer();
        }

        internal sealed class ProductDomainContextEntityContainer : EntityContainer
        {
            
            public ProductDomainContextEntityContainer()
            {
                this.CreateEntitySet<ProductRiaLib.Web.Models.Category>(EntitySetOperations.All);
                this.CreateEntitySet<ProductRiaLib.Web.Models.Product>(EntitySetOperations.All);
            }
        }
        #endregion
        [ServiceContract()]
        public interface IProductDomainServiceContract
        {
            /// <summary>
            /// Asynchronously invokes the 'GetCategories' operation.
            /// </summary>
            [OperationContract(AsyncPattern=true, Action="http://tempuri.org/ProductDomainService/GetCategories", ReplyAction="http://tempuri.org/ProductDomainService/GetCategoriesResponse")]
            [FaultContract(typeof(DomainServiceFault), Action="http://tempuri.org/ProductDomainService/GetCategoriesDomainServiceFault", Name="DomainServiceFault", Namespace="DomainServices")]
            [WebGet()]
            System.IAsyncResult BeginGetCategories(System.AsyncCallback callback, object asyncState);
            
            /// <summary>
            /// Completes an asynchronous 'GetCategories' operation request.
            /// </summary>
            QueryResult<ProductRiaLib.Web.Models.Category> EndGetCategories(System.IAsyncResult result);
            /// <summary>
            /// Asynchronously invokes the 'GetCategorizedProduct' operation.
            /// </summary>
            [OperationContract(AsyncPattern=true, Action="http://tempuri.org/ProductDomainService/GetCategorizedProduct", ReplyAction="http://tempuri.org/ProductDomainService/GetCategorizedProductResponse")]
            [FaultContract(typeof(DomainServiceFault), Action="http://tempuri.org/ProductDomainService/GetCategorizedProductDomainServiceFault", Name="DomainServiceFault", Namespace="DomainServices")]
            [WebGet()]
            System.IAsyncResult BeginGetCategorizedProduct(int categoryId, System.AsyncCallback callback, object asyncState);
            
            /// <summary>
            /// Completes an asynchronous 'GetCategorizedProduct' operation request.
            /// </summary>
            QueryResult<ProductRiaLib.Web.Models.Product> EndGetCategorizedProduct(System.IAsyncResult result);
            /// <summary>
            /// Asynchronously invokes the 'GetProducts' operation.
            /// </summary>
            [OperationContract(AsyncPattern=true, Action="http://tempuri.org/ProductDomainService/GetProducts", ReplyAction="http://tempuri.org/ProductDomainService/GetProductsResponse")]
            [FaultContract(typeof(DomainServiceFault), Action="http://tempuri.org/ProductDomainService/GetProductsDomainServiceFault", Name="DomainServiceFault", Namespace="DomainServices")]
            [WebGet()]
            System.IAsyncResult BeginGetProducts(System.AsyncCallback callback, object asyncState);
            
            /// <summary>
            /// Completes an asynchronous 'GetProducts' operation request.
            /// </summary>
            QueryResult<ProductRiaLib.Web.Models.Product> EndGetProducts(System.IAsyncResult result);
            /// <summary>
            /// Asynchronously invokes the 'SubmitChanges' operation.
            /// </summary>
            [OperationContract(AsyncPattern=true, Action="http://tempuri.org/ProductDomainService/SubmitChanges", ReplyAction="http://tempuri.org/ProductDomainService/SubmitChangesResponse")]
            [FaultContract(typeof(DomainServiceFault), Action="http://tempuri.org/ProductDomainService/SubmitChangesDomainServiceFault", Name="DomainServiceFault", Namespace="DomainServices")]
            System.IAsyncResult BeginSubmitChanges(System.Collections.Generic.IEnumerable<System.ServiceModel.DomainServices.Client.ChangeSetEntry> changeSet, System.AsyncCallback callback, object asyncState);
            
            /// <summary>
            /// Completes an asynchronous 'SubmitChanges' operation request.
            /// </summary>
            System.Collections.Generic.IEnumerable<System.ServiceModel.DomainServices.Client.ChangeSetEntry> EndSubmitChanges(System.IAsyncResult result);
        }
    }
}

#pragma warning restore 1591
