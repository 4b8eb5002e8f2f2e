using System;
using System.Collections.Generic;
using System.Drawing;
using Ixdalin.HostApplication.Api;
using log4net;
using Infragistics.Win;
using System.Windows.Threading;
using System.Windows.Forms;
using System.Reflection;
using Appearance = Ixdalin.HostApplication.Api.Appearance;

namespace Ixdalin.HostApplication.Gui
{
    /// <summary>
    /// Standard implementation for <see cref="Appearance"/>.
    /// </summary>
    public class StandardAppearance : Appearance
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(StandardAppearance));

        /// <summary>
        /// The default color value.
        /// </summary>
        protected static readonly Color   DefaultColor = Color.GreenYellow;

        /// <summary>
        /// The default color collection.
        /// </summary>
        private readonly Dictionary<string, Color> colorMap  = new Dictionary<string, Color>();
        private readonly Dispatcher dispatcher;
        /// <summary>
        /// The out-of-range start value makes the constructor's first WindowStyle assignment differ
        /// from it. That runs the setter body, which fills colorTable; otherwise "CT~" keys would
        /// have no table until the style changed.
        /// </summary>
        private WindowStyle style = (WindowStyle) 999;
        private MicrosoftColorTable colorTable;

        /// <summary>
        /// Predefined default legacy colors.
        /// </summary>
        private static readonly IDictionary<string, Color> DefaultLegacyColors = new Dictionary<string, Color>
                                                                                 {
                                                                                     {
                                                                                         "ConfigClientSplitterColor",
                                                                                         SystemColors.ControlDark
                                                                                     },
                                                                                     {
                                                                                         "LoginDialogLabelsForeground",
                                                                                         Color.FromArgb(125, 135, 144)
                                                                                     },
                                                                                     {
                                                                                         "LoginDialogStatusLabelForeground",
                                                                                         Color.FromArgb(61, 71, 80)
                                                                                     },
                                                                                     {
                                                                                         "CameoPtzCircleBackground",
                                                                                         Color.Black
                                                                                     },
                                                                                     {
                                                                                         "CameoPtzCircleForeground",
                                                                                         Color.White
                                                                                     },
                                                                                     {
                                                                                         "CameoPtzMaxCircleForeground",
                                                                                         Color.FromArgb(82, 95, 107)
                                                                                     },
                                                                                 };

        /// <summary>
        /// Initializes a new instance of the <see cref="StandardAppearance"/> class with the office window style with no colors defines.
        /// </summary>
        public StandardAppearance() : this(WindowStyle.OfficeStyle)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StandardAppearance"/> class with the specified window style with no colors defines.
        /// </summary>
        /// <param name="style">Window style.</param>
        public StandardAppearance(WindowStyle style) : this(style, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StandardAppearance"/> class.
        /// </summary>
        /// <param name="style">Window style.</param>
        /// <param name="colors">String List of color definitions.</param>
        public StandardAppearance(WindowStyle style, IDictionary<string, string> colors) : this(style, colors, DefaultLegacyColors)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StandardAppearance"/> class.
        /// </summary>
        /// <param name="style">Window style.</param>
        /// <param name="colors">String List of color definitions.</param>
        /// <param name="legacyColors">Color List of color definitions.</param>
        public StandardAppearance(WindowStyle style, IDictionary<string, string> colors, IDictionary<string, Color> legacyColors)
        {
            // This must be captured before WindowStyle is assigned. The setter raises Changed, and
            // RaiseChangedEvent uses the dispatcher, so a null dispatcher would throw during
            // construction.
            this.dispatcher = Dispatcher.CurrentDispatcher;
            this.WindowStyle = style;
            // Colors are assigned after the style, so the Changed raised by the style setter fires
            // before the color map is filled.
            this.AssignColors(colors, legacyColors);
        }

        /// <summary>
        /// Must be raised when changes to the configuration has been made.
        /// </summary>
        public event AppearanceChangedHandler Changed;

        /// <summary>
        /// Gets the style of the Window. Colors returned by this appearance class may vary according to the window style.
        /// </summary>
        public WindowStyle WindowStyle
        {
            get 
            {
                return this.style;
            }
            set
            {
                // Assigning the current style again neither rebuilds the table nor raises Changed.
                if (value != this.style)
                {
                    this.style = value;
                    this.colorTable = GetColorTable(this.style);

                    this.RaiseChangedEvent();
                }
            }
        }
        /// <summary>
        /// Gets a configured color by its key.
        /// </summary>
        /// <param name="key">The key for the color entry.</param>
        /// <returns>The color. In case of unknown keys the default color is returned.</returns>
        public Color this[string key]
        {
            get
            {
                // Keys with the "CT~" prefix bypass the color map. The rest of the key names a
                // Color property on the current color table; for example, "CT~Foo" reads property
                // "Foo". A missing table or property yields DefaultColor, which is neither logged
                // nor cached. The key must not be null.
                if (key.StartsWith("CT~"))
                {
                    var propertyName = key.Substring("CT~".Length);
                    var tableColor = GetFromColorTable(propertyName);
                    return tableColor ?? DefaultColor;
                }

                Color color;
                if (this.colorMap.TryGetValue(key, out color))
                {
                    return color;
                }

                // An unknown key is logged only on its first lookup. It is then cached with
                // DefaultColor, so later lookups return silently and the key appears in Keys.
                Logger.ErrorFormat("Requested color with key {0} was not found.", key);

                this.colorMap.Add(key, DefaultColor);
                return DefaultColor;
            }
        }
    
        /// <summary>
        /// Gets all known keys.
        /// </summary>
        public IEnumerable<string> Keys
        {
            // This is the live key collection, which grows when unknown keys are looked up.
            get { return this.colorMap.Keys; }
        }

        public int Revision { get; private set; }

        /// <summary>
        /// Revision is incremented synchronously on the calling thread, even when there are no
        /// handlers. Handlers on another thread run later, so Revision may already be higher when
        /// they see the event.
        /// </summary>
        public void RaiseChangedEvent()
        {
            Revision++;
            if (dispatcher.CheckAccess())
            {
                if (Changed != null)
                {
                    Changed(this);
                }
            }
            else
            {
                // This queues the event on the constructing thread's dispatcher without waiting;
                // subscribers are read when the callback runs, not when it is queued.
                dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                                                              {
                                                                                  if (Changed != null)
                                                                                  {
                                                                                      Changed(this);
                                                                                  }
                                                                              }));
            }
        }

        /// <summary>
        /// Assigns the colors from a configuration.
        /// </summary>
        /// <param name="colors">String List of color definitions.</param>
        /// <param name="legacyColors">Color List of color definitions.</param>
        protected void AssignColors(IDictionary<string, string> colors, IDictionary<string, Color> legacyColors)
        {
            // Clearing first means a reassignment replaces the previous configuration instead of
            // merging with it.
            colorMap.Clear();
            if (colors != null)
            {
                foreach (KeyValuePair<string, string> entry in colors)
                {
                    // StringToColor checks the map first, so a value may name a key already added
                    // from this dictionary and reuse its color.
                    Color? color = StringToColor(entry.Value);
                    if (color == null)
                    {
                        Logger.ErrorFormat(
                            "Invalid color definition: key='{0}', value='{1}'", entry.Key, entry.Value);
                        continue;
                    }

                    if (this.colorMap.ContainsKey(entry.Key))
                    {
                        Logger.WarnFormat(
                                "Igonring color definition '{0}', it is already present.", entry.Key);
                        continue;
                    }

                    this.colorMap.Add(entry.Key, color.Value);
                }
            }

            // Legacy colors only fill keys the configuration left unset, so configured values
            // always take precedence over the defaults.
            if (legacyColors != null)
            {
                foreach (KeyValuePair<string, Color> entry in legacyColors)
                {
                    if (!this.colorMap.ContainsKey(entry.Key))
                    {
                        this.colorMap.Add(entry.Key, entry.Value);
                    }
                    else
                    {
                        Logger.WarnFormat("Igonring legacy color definition '{0}', it is already present.", entry.Key);

                    }
                }
            }
        }

        private Color? GetFromColorTable(string propertyName)
        {
            if (colorTable == null)
            {
                return null;
            }
            // Only a property whose name matches exactly and whose type is Color is found.
            var propertyInfo = colorTable.GetType().GetProperty(propertyName, typeof(Color));
            if (propertyInfo == null)
            {
                return null;
            }
            return (Color?)propertyInfo.GetValue(colorTable);
        }

        /// <summary>
        /// Any style other than these two has no table, so every "CT~" key resolves to
        /// DefaultColor.
        /// </summary>
        private static MicrosoftColorTable GetColorTable(WindowStyle style)
        {
            switch (style)
            {
                case WindowStyle.OfficeStyle:
                    return Infragistics.Win.Office2003ColorTable.Colors;
                case WindowStyle.VisualStudio2005Style:
                    return Infragistics.Win.VisualStudio2005ColorTable.Colors;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Convert a string to color definition.
        /// </summary>
        /// <param name="colorString">color string.</param>
        /// <returns>Color Value.</returns>
        private Color? StringToColor(string colorString)
        {
            Color color;
            // An existing key wins over parsing. Otherwise the value is parsed as an HTML color,
            // such as "#FF8000" or "Red". Any parse exception yields null, and the caller then
            // skips the entry.
            if (this.colorMap.TryGetValue(colorString, out color))
            {
                return color;
            }
            try
            {
                return ColorTranslator.FromHtml(colorString);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
