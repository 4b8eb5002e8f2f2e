/*
 * Checks the update service against a temp tree that has a working folder bin next to an Update
 * folder holding a version config and a five-byte file, plus a file outside Update. The test makes
 * bin the current directory because the service finds the update folder relative to it. It then
 * checks the version, the file list, a ranged read and the refusal of outside paths, and restores
 * everything in finally.
 */
using System;
using System.IO;
using System.Linq;
using Ixdalin.Remoting.Interfaces;
using Ixdalin.Vms.Server.NoTouchDeploymentService;
using Xunit;

namespace Ixdalin.Tests.ServerPlugins
{
    /// <summary>
    /// The update service (180): it serves the update directory (..\Update beside the server's
    /// working directory) and its version, and no file outside it.
    /// </summary>
    public class NoTouchDeploymentTests
    {
        [Fact]
        public void ServesTheUpdateDirectoryAndNothingOutsideIt()
        {
            string root = Path.Combine(Path.GetTempPath(), "ntd" + Guid.NewGuid().ToString("N"));
            string work = Directory.CreateDirectory(Path.Combine(root, "bin")).FullName;
            string update = Directory.CreateDirectory(Path.Combine(root, "Update")).FullName;
            File.WriteAllText(Path.Combine(update, "OpClient.config"),
                "<configuration><appSettings><add key=\"Version\" value=\"2.1.0.5\" /></appSettings></configuration>");
            File.WriteAllBytes(Path.Combine(update, "client.dll"), new byte[] { 1, 2, 3, 4, 5 });
            string outside = Path.Combine(root, "secret.txt");
            File.WriteAllText(outside, "secret");
            string before = Environment.CurrentDirectory;
            // The service is a shared singleton, so CleanUp is called in finally whether or not an
            // assertion fails, before the current directory is restored and the tree is deleted.
            INoTouchDeployment service = NoTouchDeploymentService.Instance;
            try
            {
                Environment.CurrentDirectory = work;

                Assert.Equal(new Version(2, 1, 0, 5), service.UpdateVersion);
                FileInfo dll = service.Files.Single(f => f.Name == "client.dll");
                // Offset 3 and length 10 over the bytes 1 to 5 yield only 4 and 5, so a read stops
                // at the end of the file.
                Assert.Equal(new byte[] { 4, 5 }, service.GetFileData(dll.FullName, 3, 10));
                Assert.Null(service.GetFileData(outside, 0, 6));
                // A path that leaves Update through .. is refused as well, so the path is checked
                // after it is resolved.
                Assert.Null(service.GetFileData(Path.Combine(update, "..", "secret.txt"), 0, 6));
            }
            finally
            {
                service.CleanUp();
                Environment.CurrentDirectory = before;
                Directory.Delete(root, true);
            }
        }
    }
}
