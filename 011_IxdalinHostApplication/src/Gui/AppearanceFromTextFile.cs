/*
 * Loads named color values from a whitespace-separated text file beside the assembly, passes them
 * to the inherited appearance through AssignColors and raises the change event. The constructor
 * reads the file once. When asked, it also sets up a FileSystemWatcher whose Changed events are
 * posted back to the dispatcher of the constructing thread. Every load goes through
 * ColorsFileUpdated, which throttles reads, then ReadColorsFile, which reads through
 * ReadFileWithRetry and parses each line.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using Ixdalin.Diagnostics;
using Ixdalin.HostApplication.Api;
using Ixdalin.HostApplication.Api.Support;
using System.Windows.Threading;
using log4net;

namespace Ixdalin.HostApplication.Gui
{
    public class AppearanceFromTextFile : StandardAppearance
    {
        /// <summary>
        /// Path.Combine puts a relative name in the directory holding this assembly and keeps an
        /// absolute name as it is.
        /// </summary>
        private readonly string colorsFilePath;
        /// <summary>
        /// Starts at DateTime.MinValue, so the first call is never throttled.
        /// </summary>
        private DateTime lastUpdateTime;

        public AppearanceFromTextFile(string colorsFile) 
            : this(colorsFile, false)
        {
        }

        public AppearanceFromTextFile(string colorsFile, bool monitorFileChanges)
        {
            string currentPath = Path.GetDirectoryName(GetType().Assembly.Location);
            colorsFilePath = Path.Combine(currentPath, colorsFile);

            // A missing file is only logged, so no colors are assigned, no watcher is created and
            // the base appearance stays as it was.
            if (!File.Exists(colorsFilePath))
            {
                Logger.ErrorFormat("File not found: {0}", colorsFilePath);
                return;
            }

            ColorsFileUpdated();

            if (monitorFileChanges)
            {
                // Watcher events arrive on a thread-pool thread, so reloads are posted to this
                // dispatcher to change colors on the constructing thread.
                var dispatcher = Dispatcher.CurrentDispatcher;
                var watcher = new FileSystemWatcher();
                watcher.Path = Path.GetDirectoryName(colorsFilePath);
                watcher.Filter = Path.GetFileName(colorsFilePath);
                watcher.Changed += (sender, args) => dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(ColorsFileUpdated));
                watcher.EnableRaisingEvents = true;
            }
        }

        private void ColorsFileUpdated()
        {
            DateTime now = DateTime.Now;
            // One save can raise several Changed events, and any call within 3000 ms of the last
            // accepted one is dropped. For example, events at 0 ms and 120 ms cause a single read.
            if ((now - lastUpdateTime).TotalMilliseconds < 3000)
            {
                Logger.Debug("Skip updating because last update is too recent.");
                return;
            }

            // This is stamped before reading, so a read that throws still blocks further reloads
            // for three seconds.
            lastUpdateTime = now;
            Logger.InfoFormat("Reading colors file: {0}", colorsFilePath);

            var colors = ReadColorsFile();

            AssignColors(colors, null);
            RaiseChangedEvent();
        }

        private IDictionary<string, string> ReadColorsFile()
        {
            string[] lines = ReadFileWithRetry(colorsFilePath);

            int lineNo = 0;
            var colors = new Dictionary<string, string>();
            foreach (var lineData in lines)
            {
                lineNo++;
                string line = (lineData ?? string.Empty).Trim();

                if (string.IsNullOrEmpty(line) || IsComment(line))
                {
                    continue;
                }

                string[] items = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);

                if (items.Length == 0)
                {
                    continue;
                }

                // The first definition of a key wins, and later duplicates are logged and skipped.
                if (colors.ContainsKey(items[0]))
                {
                    Logger.WarnFormat("[line {0}] Color key already present: {1} - ignoring value.", lineNo, items[0]);
                    continue;
                }

                if (items.Length == 1)
                {
                    Logger.WarnFormat("[line {0}] Missing color value for {1} - using default.", lineNo, items[0]);
                    // A key with no value gets DefaultColor in HTML form.
                    colors.Add(items[0], ColorTranslator.ToHtml(DefaultColor));
                    continue;
                }

                if (items.Length >= 2)
                {
                    colors.Add(items[0], items[1]);
                    // Only two tokens are used. "Border #808080 # grey" gives no warning because
                    // the third token is a comment, while "Border #808080 x" is warned about.
                    if (items.Length > 2 && !String.IsNullOrEmpty(items[2]) && !IsComment(items[2]))
                    {
                        Logger.WarnFormat("[line {0}] Trailing extra characters.", lineNo);
                    }
                }
            }
            return colors;
        }

        private string[] ReadFileWithRetry(string file)
        {
            int tries = 0;
            string[] result;
            for (; ; )
            {
                try
                {
                    result = File.ReadAllLines(colorsFilePath);
                }
                catch (Exception)
                {
                    tries++;
                    // The read is tried up to three times, 30 ms apart, for a file still held by
                    // its writer, and the third failure rethrows to the caller.
                    if (tries >= 3)
                    {
                        throw;
                    }
                    Thread.Sleep(30);
                    continue;
                }
                break;
            }
            return result;
        }

        private static bool IsComment(string line)
        {
            var trimmedStart = line.TrimStart();
            return trimmedStart.StartsWith("#") || trimmedStart.StartsWith("//");
        }

        private static readonly ILog Logger = LogManager.GetLogger(typeof(AppearanceFromTextFile));
    }
}
