/*
 * Tests that the two-level map tile cache writes fetched tiles to a folder on disk and that a new
 * cache over the same folder serves them without fetching again. A second test checks the Web
 * Mercator projection and its inverse.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl;
using Ixdalin.Vms.Frontend.Shared.Controls.MapControl.Cache;
using Xunit;

namespace Ixdalin.Tests.OpClientTools
{
    public class MapTileCacheTests
    {
        [Fact]
        public async Task ATileFetchedOnceIsReadEncryptedFromTheFileCacheByTheNextCache()
        {
            // A unique temp folder keeps runs apart; the finally block deletes it even when an
            // assertion fails.
            var folder = Path.Combine(Path.GetTempPath(), "tiles-" + Guid.NewGuid());
            var tile = new byte[] { 1, 2, 3, 4 };
            int fetches = 0;
            Func<Task<byte[]>> fetch = () => { fetches++; return Task.FromResult(tile); };
            try
            {
                using (var first = new TwoLevelMapTileCache(0, 0, folder, 1, 1))
                {
                    Assert.Equal(tile, await first.AddOrGetExistingAsync(@"osm\05\000017.000003", fetch));
                }
                // The first cache is disposed before this one is built, so the tile can only come
                // from the files in the folder.
                using (var second = new TwoLevelMapTileCache(0, 0, folder, 1, 1))
                {
                    Assert.True(second.TryGetExisting(@"osm\05\000017.000003", out var cached));
                    Assert.Equal(tile, cached);
                    Assert.Equal(tile, await second.AddOrGetExistingAsync(@"osm\05\000017.000003", fetch));
                }

                // The fetch delegate ran only once, so both the TryGetExisting lookup and the
                // second AddOrGetExistingAsync were served from the file cache.
                Assert.Equal(1, fetches);
                var file = Directory.GetFiles(folder, "*.tile", SearchOption.AllDirectories);
                Assert.Single(file);
                // The single .tile file does not hold the raw bytes, so the tile is not written in
                // plain form.
                Assert.NotEqual(tile, File.ReadAllBytes(file[0]));
            }
            finally
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void PositionsRoundTripThroughTheWebMercatorProjection()
        {
            var berlin = new GeoLocation(52.52, 13.405);

            // Applying Transform to the projected point gives back the geographic location.
            var projected = WebMercatorProjection.Transform(berlin);
            var back = WebMercatorProjection.Transform(projected);

            // X = (13.405 + 180) / 360 = 193.405 / 360 ≈ 0.5372. Y = (1 − ln(tan(45° + 52.52°/2))
            // / π) / 2 ≈ (1 − 1.0806 / π) / 2 ≈ 0.3280, so Y grows toward the south.
            Assert.Equal(0.5372, projected.X, 4);
            Assert.Equal(0.3280, projected.Y, 4);
            Assert.Equal(berlin.Latitude, back.Latitude, 9);
            Assert.Equal(berlin.Longitude, back.Longitude, 9);
        }
    }
}
