// Stand-in for the Allegiant switch software (the matrix switch's host program; its .alg format is in no file).
// It reads a plain text configuration of our own format from the AllegiantData bytes, one item a line:
//   camera <logical nr> <physical nr> <controllable 0|1> [name]
//   monitor <logical nr> <physical nr> [name]
// Empty lines and lines starting with '#' are skipped; any other line makes InitializeProxy fail.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Ixdalin.Vms.Core.Matrix;

namespace Ixdalin.Vms.Core.Allegiant
{
    public class AllegiantProxy : IAllegiantProxy
    {
        private readonly List<IControllableConfigItem> cameras = new List<IControllableConfigItem>();
        private readonly List<IConfigItem> monitors = new List<IConfigItem>();

        public bool IsAllegiantAvailable()
        {
            return true;
        }

        public bool InitializeProxy(AllegiantData data, Guid resourceId)
        {
            cameras.Clear();
            monitors.Clear();
            if (data == null || data.Data == null)
            {
                return false;
            }
            using (var reader = new StringReader(Encoding.UTF8.GetString(data.Data)))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length == 0 || line.StartsWith("#"))
                    {
                        continue;
                    }
                    string[] f = line.Split(new[] { ' ', '\t' }, 2);
                    bool isCamera = f[0] == "camera";
                    if (!isCamera && f[0] != "monitor")
                    {
                        return false;
                    }
                    string[] p = (f.Length > 1 ? f[1] : "").Split(new[] { ' ', '\t' }, isCamera ? 4 : 3, StringSplitOptions.RemoveEmptyEntries);
                    int count = isCamera ? 3 : 2;
                    int logical, physical, controllable = 0;
                    if (p.Length < count || !int.TryParse(p[0], out logical) || !int.TryParse(p[1], out physical)
                        || (isCamera && !int.TryParse(p[2], out controllable)))
                    {
                        return false;
                    }
                    var item = new ConfigItem(p.Length > count ? p[count].Trim() : "", logical, physical, controllable != 0);
                    if (isCamera)
                    {
                        cameras.Add(item);
                    }
                    else
                    {
                        monitors.Add(item);
                    }
                }
            }
            return true;
        }

        public IControllableConfigItem[] GetCameraConfiguration()
        {
            return cameras.ToArray();
        }

        public IConfigItem[] GetMonitorConfiguration()
        {
            return monitors.ToArray();
        }

        private class ConfigItem : IControllableConfigItem
        {
            public ConfigItem(string name, int logicalNr, int physicalNr, bool isControllable)
            {
                Name = name;
                LogicalNr = logicalNr;
                PhysicalNr = physicalNr;
                IsControllable = isControllable;
            }

            public string Name { get; private set; }

            public int LogicalNr { get; private set; }

            public int PhysicalNr { get; private set; }

            public bool IsControllable { get; private set; }
        }
    }
}
