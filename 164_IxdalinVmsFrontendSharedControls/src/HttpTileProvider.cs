/*
 * Downloads map tile images over HTTP for one tile source, which turns each tile descriptor into a
 * URI. GetAsync returns the response bytes and wraps both non-success status codes and
 * HttpRequestException in TileRequestException. TestAccessAsync probes three random tiles
 * concurrently at the source's maximum zoom and turns a failure into a user-facing message. All
 * instances share one static HttpClient with a ten-second timeout that sends the default network
 * credentials to the proxy.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Ixdalin.Frontend.UiStrings;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl.TileSources;
using log4net;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl {
    public class HttpTileProvider : ITileProvider {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(HttpTileProvider));
        private static readonly HttpClient HttpClient = CreateHttpClient();

        private readonly Random random = new Random();
        public ITileSource TileSource { get; }

        public HttpTileProvider(ITileSource source) {
            TileSource = source ?? throw new ArgumentNullException(nameof(source));
        }

        private static HttpClient CreateHttpClient() => new HttpClient(new HttpClientHandler { DefaultProxyCredentials = CredentialCache.DefaultNetworkCredentials })
        {
            Timeout = TimeSpan.FromSeconds(10)
        };

        /// <summary>
        /// Tests the tile source asynchronously.
        /// </summary>
        /// <returns>Error message if test failed; Otherwise, null.</returns>
        public async Task<string> TestAccessAsync() {
            try {
                // Awaiting WhenAll rethrows only the first faulted request's exception. Exceptions
                // other than TileRequestException, such as a cancellation from the timeout,
                // propagate to the caller.
                await Task.WhenAll(Enumerable.Range(0, 3).Select(t => GetRandomTileDescriptor(TileSource.MaxZoomLevel)).Select(GetAsync));
                return null;
            }
            catch (TileRequestException ex) {
                // A status code means the server answered; without one the failure came from the
                // transport, so the inner exception's message is the more specific one.
                if (ex.HttpStatusCode != null) {
                    return string.Format(Maps.ApiTestFailedMessage, ex.HttpStatusCode.Value);
                }

                return ex.InnerException?.Message ?? ex.Message;
            }
        }

        private TileDescriptor GetRandomTileDescriptor(int zoomLevel) {
            // A zoom level has 2^zoom tiles per axis. For example, zoom 3 gives max 8, so both
            // indices fall in 0 to 7.
            var max = (int)Math.Pow(2, zoomLevel);
            return new TileDescriptor(random.Next(max), random.Next(max), zoomLevel);
        }

        public async Task<byte[]> GetAsync(TileDescriptor descriptor) {
            var uri = TileSource.GetUri(descriptor);

            try {
                using (var responseMessage = await HttpClient.GetAsync(uri, HttpCompletionOption.ResponseContentRead)) {
                    Logger.DebugFormat("Retrieve tile [{0}] from: '{1}'; Result={2}", descriptor, uri, responseMessage.StatusCode);

                    if (responseMessage.IsSuccessStatusCode) {
                        return await responseMessage.Content.ReadAsByteArrayAsync();
                    }

                    // This is thrown inside the try but is not an HttpRequestException, so it
                    // leaves the method without being wrapped again.
                    throw new TileRequestException($"Failed to download tile ({descriptor}) from a server. Server return '{responseMessage.StatusCode}'.", responseMessage.StatusCode);
                }
            }
            catch (HttpRequestException ex) {
                Logger.DebugFormat("Retrieve tile [{0}] from: '{1}'; Exception={2}", descriptor, uri, ex.Message);
                throw new TileRequestException($"Failed to download a tile ({descriptor}) from a server.", ex);
            }
        }
    }
}
