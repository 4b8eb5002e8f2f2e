// Stand-in for the DiBos connection manager, which fetches a DiBos station's COM interfaces over DCOM. The stations
// are the interop stand-ins: registered in the process with AddStation, or described by a file
// $DIBOS_STANDIN_DIR/<station> (default ~/.dibos-standin) with lines "user=", "password=", "version=9.0.0.0",
// "camera=<id>,<name>", "input=<id>,<name>", "relay=<id>,<name>", "dome=<camera id>,<preset>[,<preset>...]" (a dome
// camera; each command it takes is appended to <station>.dome.log beside the file) and "reachable=0|1". The file is read again
// every second: "reachable=0" makes the station stop answering as a lost station does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using interop.connectionserver;
using interop.dbserver;
using interop.DomeCameraUnit;
using interop.jobserver;

namespace Ixdalin.Vms.Dvs.Dibos
{
    public static class ConnectionMgr
    {
        private sealed class Station
        {
            public string User, Password;
            public object[] Interfaces;
            public LiveImageClass Live;
            public ArchiveViewerClass Archive;
        }

        private static readonly Dictionary<string, Station> Stations = new Dictionary<string, Station>(StringComparer.OrdinalIgnoreCase);
        private static readonly Timer FileTimer = new Timer(_ => RefreshReachable(), null, 1000, 1000);

        public static string StandInDirectory
        {
            get
            {
                return Environment.GetEnvironmentVariable("DIBOS_STANDIN_DIR")
                       ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".dibos-standin");
            }
        }

        /// <summary>Makes a station reachable with the given login; its interfaces are the objects given.</summary>
        public static void AddStation(string station, string user, string password, params object[] interfaces)
        {
            lock (Stations)
            {
                Stations[station] = new Station { User = user, Password = password, Interfaces = interfaces };
            }
        }

        public static void RemoveStation(string station)
        {
            lock (Stations) Stations.Remove(station);
        }

        /// <summary>The station's object of the interface with that IID; null for an unknown station, a wrong
        /// login or an interface the station does not have.</summary>
        public static object GetInterface(Guid iid, string station, string user, string password)
        {
            Station found;
            lock (Stations)
            {
                if (!Stations.TryGetValue(station ?? string.Empty, out found))
                {
                    found = Load(station);
                    if (found != null) Stations[station] = found;
                }
            }

            if (found == null || found.User != (user ?? string.Empty) || found.Password != (password ?? string.Empty)
                || (found.Live != null && !found.Live.Reachable))
            {
                return null;
            }

            return found.Interfaces.FirstOrDefault(i => i.GetType().GetInterfaces().Any(t => t.GUID == iid));
        }

        private static string[] ReadFile(string station)
        {
            string path = Path.Combine(StandInDirectory, station ?? string.Empty);
            return string.IsNullOrEmpty(station) || !File.Exists(path) ? null : File.ReadAllLines(path);
        }

        private static string Value(string[] lines, string key)
        {
            return lines.Where(l => l.StartsWith(key + "=")).Select(l => l.Substring(key.Length + 1).Trim()).FirstOrDefault();
        }

        private static Station Load(string station)
        {
            string[] lines = ReadFile(station);
            if (lines == null) return null;
            var live = new LiveImageClass { Reachable = Value(lines, "reachable") != "0" };
            var archive = new ArchiveViewerClass { Reachable = live.Reachable };
            var domes = new DomeCameraManagerClass();
            foreach (string line in lines)
            {
                string[] parts = line.Split(new[] { '=' }, 2);
                if (parts.Length < 2) continue;
                string[] idName = parts[1].Split(new[] { ',' }, 2);
                int id;
                if (idName.Length < 2 || !int.TryParse(idName[0], out id)) continue;
                switch (parts[0].Trim())
                {
                    case "camera": live.AddCamera(id, idName[1]); archive.AddArchive(id, idName[1]); break;
                    case "input": live.AddInput(id, idName[1]); break;
                    case "relay": live.AddOutput(id, idName[1]); break;
                    case "dome":
                        DomeCameraClass dome = domes.AddDome((uint)id);
                        foreach (string preset in idName[1].Split(',')) dome.SavedPositions[int.Parse(preset)] = "Preset " + preset.Trim();
                        dome.Told = told => File.AppendAllText(Path.Combine(StandInDirectory, station + ".dome.log"), "dome " + id + ": " + told + Environment.NewLine);
                        break;
                }
            }

            Version version;
            Version.TryParse(Value(lines, "version") ?? "9.0.0.0", out version);
            return new Station
            {
                User = Value(lines, "user") ?? string.Empty,
                Password = Value(lines, "password") ?? string.Empty,
                Live = live,
                Archive = archive,
                Interfaces = new object[] { live, archive, new DatabaseInfoClass(), new VersionMgrClass(version), domes },
            };
        }

        private static void RefreshReachable()
        {
            KeyValuePair<string, Station>[] loaded;
            lock (Stations) loaded = Stations.Where(s => s.Value.Live != null).ToArray();
            foreach (var station in loaded)
            {
                string[] lines = ReadFile(station.Key);
                bool reachable = lines != null && Value(lines, "reachable") != "0";
                station.Value.Live.Reachable = reachable;
                station.Value.Archive.Reachable = reachable;
            }
        }
    }
}
