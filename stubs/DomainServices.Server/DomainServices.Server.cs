// Stand-in for WCF RIA Services' server (System.ServiceModel.DomainServices.Server and its hosting): a DomainService
// answers a query by the public method of that name and a submit through Insert/Update/Delete<Type> and then its
// persist step, at /<FullName with dots as dashes>.svc on ASP.NET Core. Entities travel as their scalar properties.
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;

namespace System.ServiceModel.DomainServices.Server
{
    public abstract class DomainService
    {
        protected virtual void PersistChangeSet() { }

        object Call(string methodName, object[] arguments) =>
            this.GetType().GetMethod(methodName).Invoke(this, BindingFlags.DoNotWrapExceptions, null, arguments, null);

        static object Scalars(object entity) => entity.GetType().GetProperties()
            .Where(p => p.PropertyType.IsValueType || p.PropertyType == typeof(string)).ToDictionary(p => p.Name, p => p.GetValue(entity));

        internal object Query(string queryName, IQueryCollection query)
        {
            var arguments = this.GetType().GetMethod(queryName).GetParameters()
                .Select(p => Convert.ChangeType((string)query[p.Name], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            return ((IEnumerable)this.Call(queryName, arguments)).Cast<object>().Select(Scalars).ToList();
        }

        internal object Submit(JsonElement[] changeSet)
        {
            var entities = changeSet.Select(entry =>
            {
                // Only the prefixes Insert, Update and Delete followed by the exact type name are
                // found here. RIA Services also accepts Add or Create, Change or Modify, and
                // Remove, and matches the method by its parameter type.
                var methodName = entry.GetProperty("Operation").GetString() + entry.GetProperty("Type").GetString();
                var entity = entry.GetProperty("Entity").Deserialize(this.GetType().GetMethod(methodName).GetParameters()[0].ParameterType);
                this.Call(methodName, new[] { entity });
                return entity;
            }).ToList();
            this.PersistChangeSet();
            return changeSet.Select((entry, i) => new { Id = entry.GetProperty("Id"), Operation = entry.GetProperty("Operation"), Type = entry.GetProperty("Type"), Entity = Scalars(entities[i]) });
        }
    }

    public static class DomainServiceHosting
    {
        public static void MapDomainService<TService>(this IEndpointRouteBuilder endpoints) where TService : DomainService
        {
            var path = "/" + typeof(TService).FullName.Replace('.', '-') + ".svc";
            endpoints.MapPost(path + "/SubmitChanges", async context =>
            {
                var changeSet = await JsonSerializer.DeserializeAsync<JsonElement[]>(context.Request.Body);
                await Answer<TService>(context, service => service.Submit(changeSet));
            });
            endpoints.MapGet(path + "/{queryName}", context =>
                Answer<TService>(context, service => service.Query((string)context.Request.RouteValues["queryName"], context.Request.Query)));
        }

        static async Task Answer<TService>(HttpContext context, Func<TService, object> operation) where TService : DomainService
        {
            try
            {
                var result = operation(ActivatorUtilities.CreateInstance<TService>(context.RequestServices));
                context.Response.ContentType = "application/json";
                await JsonSerializer.SerializeAsync(context.Response.Body, result);
            }
            catch (Exception ex)
            {
                context.Response.StatusCode = 500;
                await context.Response.WriteAsync(ex.Message);
            }
        }
    }
}
