/*
 * Runs the real server in-process for each test class, built by Program.Build with its address and
 * a new temporary database file, and lets tests query that database. The alias keeps the server's
 * model types apart from same-named client types.
 */
extern alias server;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using server::ProductRiaLib.Web.Models;

namespace ProductApp.Tests
{
    // Starts the server with the same code as its Main, on 127.0.0.1 and a free port, over a fresh database file.
    public sealed class ServerFixture : IDisposable
    {
        readonly WebApplication app;

        public ServerFixture()
        {
            this.Url = "http://127.0.0.1:" + FreePort() + "/";
            this.app = server::ProductRiaLib.Web.Program.Build(new[] { "--urls", this.Url, "--Database", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db") });
            this.app.Start();
        }

        public string Url { get; }

        public string Service => this.Url + "ProductRiaLib-Web-Services-ProductDomainService.svc";

        public static int FreePort()
        {
            // Port 0 lets the system pick an unused port; stopping the listener frees it for the
            // server to bind.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // What the database holds now.
        public T Stored<T>(Func<ProductDbContext, T> query)
        {
            // Each call gets a new scope and so its own DbContext, reading the database as it is
            // now.
            using var scope = this.app.Services.CreateScope();
            return query(scope.ServiceProvider.GetRequiredService<ProductDbContext>());
        }

        /// <summary>
        /// Blocks until the server has stopped.
        /// </summary>
        public void Dispose() => this.app.StopAsync().Wait();
    }
}
