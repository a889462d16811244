/*
 * Finds a free loopback port, starts the CloudServicesServer entry point on that URL with the seed
 * file, and blocks until the server answers. Every test then reaches the server through BaseUrl.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using ObsaDex.CloudServices.OAuthAccessTokenProvider;

namespace ObsaDex.CloudServices.Api.Apis.Tests
{
    /// <summary>
    /// Starts the local cloud services, seeded with their sample data, on a free loopback port.
    /// </summary>
    public sealed class ServiceFixture
    {
        public string BaseUrl { get; }

        public ServiceFixture()
        {
            // Port 0 lets the OS pick a free port. The listener is stopped again so the server can
            // bind to it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            BaseUrl = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
            listener.Stop();
            var seed = Path.Combine(AppContext.BaseDirectory, "sample-data.json");
            var main = Assembly.Load("CloudServicesServer").EntryPoint!;
            // A background thread does not keep the test process alive after the tests end.
            new Thread(() => main.Invoke(null, new object[] { new[] { "--urls", BaseUrl, seed } })) { IsBackground = true }.Start();
            using var http = new HttpClient();
            for (var tries = 0; ; tries++)
            {
                try
                {
                    http.GetStringAsync(BaseUrl + "api/v1/instanceinformation").GetAwaiter().GetResult();
                    return;
                }
                catch (HttpRequestException) when (tries < 100)
                {
                    Thread.Sleep(200);
                }
            }
        }
    }

    /// <summary>
    /// The local service takes the caller's ObsaDex ID as the bearer token.
    /// </summary>
    public sealed class Token(string obsaDexId) : IOauth2AccessTokenProvider
    {
        /// <summary>
        /// The local server reads the bearer token as the caller's ObsaDex ID, so the ID is
        /// returned as the token.
        /// </summary>
        public Task<string> GetAccessTokenAsync() => Task.FromResult(obsaDexId);
    }
}
