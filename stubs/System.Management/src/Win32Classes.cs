// Stand-in for the WMI classes Win32_Process and Win32_Service (see ManagementObjectSearcher.cs).
// Win32_Process: this machine's processes from /proc. A program run by Mono ("mono X.exe args") is given as
// Windows would show it: Name is the file name of its .exe and CommandLine starts at the .exe. CommandLine is null
// when /proc does not tell it (another user's or a kernel process). CreationDate is the DMTF start time.
// Win32_Service: the services of the SCM stand-in (stubs/advapi32), one "<name>.service" file each under
// $SCM_STANDIN_DIR (default $HOME/.scm-standin): Name, DisplayName, and ProcessId from the file "<name>.pid" beside
// it (the stand-in starts no process, so the id of the service's process is written there by hand; 0, as WMI gives
// for a stopped service, when there is none).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace System.Management
{
    internal static class Win32Classes
    {
        private const double ClockTicksPerSecond = 100.0;

        internal static IEnumerable<IDictionary<string, object>> Processes()
        {
            DateTime bootTime = BootTime();
            foreach (string dir in Directory.GetDirectories("/proc"))
            {
                uint pid;
                if (!uint.TryParse(Path.GetFileName(dir), NumberStyles.None, CultureInfo.InvariantCulture, out pid))
                {
                    continue;
                }

                string stat, comm;
                string[] argv;
                try
                {
                    stat = File.ReadAllText(Path.Combine(dir, "stat"));
                    comm = File.ReadAllText(Path.Combine(dir, "comm")).TrimEnd('\n');
                    argv = ReadArgv(Path.Combine(dir, "cmdline"));
                }
                catch (IOException)
                {
                    continue; // the process ended meanwhile
                }
                catch (UnauthorizedAccessException)
                {
                    continue;
                }

                string name = comm;
                string commandLine = null;
                if (argv != null && argv.Length > 0)
                {
                    int start = 0;
                    if (Path.GetFileName(argv[0]).StartsWith("mono", StringComparison.Ordinal))
                    {
                        int exe = Array.FindIndex(argv, 1, a => !a.StartsWith("-", StringComparison.Ordinal) && a.EndsWith(".exe", StringComparison.OrdinalIgnoreCase));
                        start = exe > 0 ? exe : 0;
                    }

                    name = Path.GetFileName(argv[start].Replace('\\', '/'));
                    commandLine = string.Join(" ", argv.Skip(start).Select(a => a.IndexOf(' ') >= 0 ? "\"" + a + "\"" : a));
                }

                // Field 22 of stat (counted after the parenthesised command name) is the start time in clock ticks
                // since boot.
                string[] fields = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ');
                DateTime started = bootTime.AddSeconds(long.Parse(fields[19], CultureInfo.InvariantCulture) / ClockTicksPerSecond);

                yield return new Dictionary<string, object>
                {
                    { "ProcessId", pid },
                    { "Name", name },
                    { "CommandLine", commandLine },
                    { "CreationDate", ManagementDateTimeConverter.ToDmtfDateTime(started) }
                };
            }
        }

        internal static IEnumerable<IDictionary<string, object>> Services()
        {
            string folder = Environment.GetEnvironmentVariable("SCM_STANDIN_DIR");
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? string.Empty, ".scm-standin");
            }

            if (!Directory.Exists(folder))
            {
                yield break;
            }

            foreach (string file in Directory.GetFiles(folder, "*.service"))
            {
                var keys = new Dictionary<string, string>();
                foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                    {
                        keys[line.Substring(0, eq)] = Unescape(line.Substring(eq + 1));
                    }
                }

                string name, displayName;
                keys.TryGetValue("name", out name);
                keys.TryGetValue("display_name", out displayName);
                string pidFile = Path.ChangeExtension(file, ".pid");
                uint pid;
                if (!File.Exists(pidFile) || !uint.TryParse(File.ReadAllText(pidFile).Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out pid))
                {
                    pid = 0;
                }

                yield return new Dictionary<string, object>
                {
                    { "Name", name },
                    { "DisplayName", displayName },
                    { "ProcessId", pid }
                };
            }
        }

        private static string[] ReadArgv(string cmdlineFile)
        {
            byte[] bytes = File.ReadAllBytes(cmdlineFile);
            if (bytes.Length == 0)
            {
                return null;
            }

            return Encoding.UTF8.GetString(bytes).TrimEnd('\0').Split('\0');
        }

        private static DateTime BootTime()
        {
            string line = File.ReadAllLines("/proc/stat").First(l => l.StartsWith("btime ", StringComparison.Ordinal));
            long seconds = long.Parse(line.Substring(6).Trim(), CultureInfo.InvariantCulture);
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds);
        }

        private static string Unescape(string value)
        {
            var builder = new StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\' && i + 1 < value.Length)
                {
                    i++;
                    builder.Append(value[i] == 'n' ? '\n' : value[i]);
                }
                else
                {
                    builder.Append(value[i]);
                }
            }

            return builder.ToString();
        }
    }
}
