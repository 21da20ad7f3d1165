/*
 * Calls the domain service over HTTP with HttpClient and checks the JSON answers against the
 * fixture's database. Queries are GET requests named after the operation, with parameters in the
 * query string; SubmitChanges is a POST whose body is a JSON change set.
 */
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using Xunit;

namespace ProductApp.Tests
{
    public class ServerTests : IClassFixture<ServerFixture>
    {
        static readonly HttpClient Http = new();
        readonly ServerFixture server;

        public ServerTests(ServerFixture server) { this.server = server; }

        JsonElement[] Send(string operation, string changeSet = null)
        {
            // With a change set the request becomes a POST with a JSON body; without one it is a
            // GET.
            var request = new HttpRequestMessage(changeSet == null ? HttpMethod.Get : HttpMethod.Post, this.server.Service + "/" + operation);
            if (changeSet != null) request.Content = new StringContent(changeSet, Encoding.UTF8, "application/json");
            var response = Http.Send(request);
            // A failure status fails the test before parsing; every answer must be a JSON array.
            Assert.True(response.IsSuccessStatusCode);
            return JsonSerializer.Deserialize<JsonElement[]>(response.Content.ReadAsStream());
        }

        static string[] Names(JsonElement[] entities, string property) => entities.Select(e => e.GetProperty(property).GetString()).ToArray();

        [Fact]
        public void QueriesAnswerTheStoredEntities()
        {
            Assert.Equal(new[] { "Beverages", "Condiments", "Confections" }, Names(this.Send("GetCategories"), "CategoryName"));
            // Category 1 holds exactly Chai and Chang, in that order.
            Assert.Equal(new[] { "Chai", "Chang" }, Names(this.Send("GetCategorizedProduct?categoryId=1"), "ProductName"));
            Assert.Equal(this.server.Stored(db => db.Products.Count()), this.Send("GetProducts").Length);
        }

        [Fact]
        public void SubmitInsertsUpdatesAndDeletes()
        {
            // Each entry carries an Id, an operation, the entity type and the entity. The insert
            // sends ProductID 0, the update sends every field, and the delete sends only the key.
            var answer = this.Send("SubmitChanges", @"[
                {""Id"": 0, ""Operation"": ""Insert"", ""Type"": ""Product"", ""Entity"": {""ProductID"": 0, ""ProductName"": ""Ikura"", ""UnitPrice"": 31, ""CategoryID"": 2}},
                {""Id"": 1, ""Operation"": ""Update"", ""Type"": ""Product"", ""Entity"": {""ProductID"": 4, ""ProductName"": ""Gumbo Mix"", ""UnitPrice"": 20, ""CategoryID"": 2}},
                {""Id"": 2, ""Operation"": ""Delete"", ""Type"": ""Product"", ""Entity"": {""ProductID"": 6}}]");
            // The first answer entry holds the inserted entity with the key the server assigned.
            var id = answer[0].GetProperty("Entity").GetProperty("ProductID").GetInt32();
            Assert.Equal("Ikura", this.server.Stored(db => db.Products.Find(id).ProductName));
            var updated = this.server.Stored(db => db.Products.Find(4));
            Assert.Equal(("Gumbo Mix", 20m), (updated.ProductName, updated.UnitPrice));
            Assert.Null(this.server.Stored(db => db.Products.Find(6)));
        }
    }
}
