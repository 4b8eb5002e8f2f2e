// Stand-in for the intrusion panel library's panel container: one panel per host and port, shared by its users.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixdalin.Vms.Backend.CentralServer.IntrusionPanelLibrary
{
    public interface IIntrusionPanelsContainer
    {
        /// <summary>The panel at host:port; InvalidOperationException when it is held with another password.</summary>
        Panel GetOrCreateIntrusionPanel(string host, int port, string password);

        bool TryRemoveIntrusionPanel(Panel panel);

        /// <summary>Closes the connections of the panels no longer in the container.</summary>
        void ResetConnections();
    }

    public class IntrusionPanelsContainer : IIntrusionPanelsContainer
    {
        private readonly Dictionary<string, Panel> panels = new Dictionary<string, Panel>();
        private readonly List<Panel> removed = new List<Panel>();

        public Panel GetOrCreateIntrusionPanel(string host, int port, string password)
        {
            lock (panels)
            {
                string key = host + ":" + port;
                if (panels.TryGetValue(key, out Panel panel))
                {
                    if (panel.Password != password)
                    {
                        throw new InvalidOperationException("Panel " + key + " is connected with other credentials.");
                    }
                    return panel;
                }
                panel = new Panel(host, port, password);
                panels.Add(key, panel);
                return panel;
            }
        }

        public bool TryRemoveIntrusionPanel(Panel panel)
        {
            lock (panels)
            {
                string key = panel.Host + ":" + panel.Port;
                if (!panels.TryGetValue(key, out Panel held) || held != panel)
                {
                    return false;
                }
                panels.Remove(key);
                removed.Add(panel);
                return true;
            }
        }

        public void ResetConnections()
        {
            lock (panels)
            {
                foreach (Panel panel in removed.Where(p => !panels.ContainsValue(p)))
                {
                    panel.Disconnect();
                }
                removed.Clear();
            }
        }
    }
}
