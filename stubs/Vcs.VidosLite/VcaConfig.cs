// Stand-in for Vcs.VidosLite.VcaConfig, the control that edits the video content analysis configuration of a
// device through its VCA plug-in. A plain Windows Forms control holding the configuration it is given and its
// modes, drawn over its background image. The plug-ins are looked up in the plug-in directory: without that
// directory no control is created, as without a plug-in.
using System;
using System.IO;
using System.Windows.Forms;

namespace Vcs.VidosLite
{
    public class VcaConfig : Control
    {
        private static string pluginPath;
        private static string nativePluginDirectory;
        private byte[] configuration;

        [Flags]
        public enum DetectorModes
        {
            None = 0,
        }

        private VcaConfig(uint processorId, uint pluginId, string language)
        {
            ProcessorId = processorId;
            PluginId = pluginId;
            Language = language;
        }

        public uint ProcessorId { get; }
        public uint PluginId { get; }
        public string Language { get; }
        public int DisplayMode { get; set; }
        public DetectorModes DetectorMode { get; set; }

        /// <summary>The configuration as the device stores it; a copy goes in and out.</summary>
        public byte[] Configuration
        {
            get { return configuration == null ? null : (byte[])configuration.Clone(); }
            set
            {
                configuration = value == null ? null : (byte[])value.Clone();
                Invalidate();
            }
        }

        public static void SetPluginPath(string path)
        {
            pluginPath = path;
        }

        public static void VUPL_setPluginDirectory(string path)
        {
            nativePluginDirectory = path;
        }

        /// <summary>A control for the processor and plug-in, or null when the plug-in directory is not there.</summary>
        public static VcaConfig CreateVcaConfig(uint processorId, uint pluginId, string language)
        {
            string directory = nativePluginDirectory ?? pluginPath;
            if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
            {
                return null;
            }
            return new VcaConfig(processorId, pluginId, language);
        }
    }
}
