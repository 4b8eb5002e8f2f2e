/*
 * Central lookup for this module's localized strings and embedded images. The static constructor
 * scans the assembly's manifest resource names for one ending in "resources.resources". It keeps
 * everything before that suffix as a namespace prefix and builds a ResourceManager over prefix +
 * "Resources". String properties pass fixed keys to GetString, which reads through that manager,
 * while bitmap properties append ".png" to a key and load the manifest stream at the same prefix.
 * One caption instead comes from the component resources of EventConfigCtrl.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Reflection;

namespace Ixdalin.Vms.Config.AlarmConfiguration
{
    internal class Res
    {
        #region String KEYS

        /// <summary>
        /// Created once in the static constructor; both GetString overloads read through it, so
        /// string lookups depend on the prefix scan having run first.
        /// </summary>
        private static ResourceManager rm;
        /// <summary>
        /// Initialized before the static constructor body runs, because static field initializers
        /// execute first and in textual order; both the prefix scan and every image stream lookup
        /// use this assembly.
        /// </summary>
        private static Assembly assembly = typeof(Res).Assembly;
        /// <summary>
        /// Namespace part of the embedded resource names, ending in a dot when found, e.g. "A.B.".
        /// It stays null when no manifest name matches, and string concatenation then treats it as
        /// empty, so the manager's base name becomes just "Resources" and image lookups use the
        /// bare file name.
        /// </summary>
        private static string prefix = null;

        #endregion

        /// <summary>
        /// Separate source used only by TriggerAlarm; it reads the resources compiled for the
        /// EventConfigCtrl component rather than the shared Resources table.
        /// </summary>
        private static ComponentResourceManager resources = new ComponentResourceManager(typeof(EventConfigCtrl));

        /// <summary>
        /// Runs once before the first use of any member, so every property can assume rm and prefix
        /// are already set.
        /// </summary>
        static Res()
        {
            // Every name is checked and the loop does not stop early; if more than one name ends
            // with the suffix, the last one in enumeration order sets prefix.
            foreach (string s in assembly.GetManifestResourceNames())
            {
                // Lower-casing makes the suffix match case-insensitive, but the Substring below
                // still cuts from the original name, so the prefix keeps its original casing.
                int i = s.ToLower().LastIndexOf("resources.resources");
                // The position must equal the length minus the 19-character suffix, so the suffix
                // has to end the name rather than merely appear inside it. Example:
                // "A.B.Resources.resources" has length 23, i is 4 and 23 - 19 = 4, so it matches.
                if (i >= 0 && i == s.Length - "resources.resources".Length)
                {
                    // For that example prefix becomes "A.B.", and the manager built next uses the
                    // base name "A.B.Resources".
                    prefix = s.Substring(0, i);
                }
            }

            // create the ResourceManager
            rm = new ResourceManager(prefix + "Resources", assembly);
        }

        /// <summary>
        /// Each image getter calls GetBitmap, which opens a fresh stream and builds a new Bitmap on
        /// every access. Nothing is cached, so callers that read a property repeatedly get separate
        /// objects and are responsible for disposing each one.
        /// </summary>
        internal static Bitmap MainAlarms_40
        {
            get { return GetBitmap(@"MainAlarms_40"); }
        }

        internal static Bitmap MainAlarms_40_i
        {
            get { return GetBitmap(@"MainAlarms_40_i"); }
        }

        internal static Bitmap MainEvents_40
        {
            get { return GetBitmap(@"MainEvents_40"); }
        }

        internal static Bitmap MainEvents_40_i
        {
            get { return GetBitmap(@"MainEvents_40_i"); }
        }

        internal static Bitmap Add_24
        {
            get { return GetBitmap(@"Add_24"); }
        }

        internal static Bitmap Delete_24
        {
            get { return GetBitmap(@"Delete_24"); }
        }

        internal static Bitmap Rename_24
        {
            get { return GetBitmap(@"Rename_24"); }
        }

        internal static Bitmap Edit_24
        {
            get { return GetBitmap(@"Edit_24"); }
        }

        internal static Bitmap State_24
        {
            get { return GetBitmap(@"State_24"); }
        }

        internal static Bitmap Event_24
        {
            get { return GetBitmap(@"Event_24"); }
        }

        internal static Bitmap Transition_24
        {
            get { return GetBitmap(@"Transition_24"); }
        }

        /// <summary>
        /// The key here is spelled differently from the property name: the property maps to
        /// "DublicateEvent_24", so the embedded file must carry exactly that name.
        /// </summary>
        internal static Bitmap DuplicateEvent_24
        {
            get { return GetBitmap(@"DublicateEvent_24"); }
        }

        internal static Bitmap CreateCompoundEvent_24
        {
            get { return GetBitmap(@"CreateCompoundEvent_24"); }
        }

        /// <summary>
        /// Several getters from here on use keys that differ from their property names, such as
        /// CommandScriptEditor_24, ManageResources_24 and AlarmSettings_24. Renaming a property
        /// leaves its key untouched, while renaming a key requires the embedded file to be renamed
        /// too.
        /// </summary>
        internal static Bitmap ScriptEditor_24
        {
            get { return GetBitmap(@"CommandScriptEditor_24"); }
        }

        internal static Bitmap ManagerResources_24
        {
            get { return GetBitmap(@"ManageResources_24"); }
        }

        internal static Bitmap GlobalSettings_24
        {
            get { return GetBitmap(@"AlarmSettings_24"); }
        }

        internal static Bitmap ScheduleNever_16
        {
            get { return GetBitmap(@"ScheduleNever_16"); }
        }

        internal static Bitmap ScheduleAlways_16
        {
            get { return GetBitmap(@"ScheduleAlways_16"); }
        }

        /// <summary>
        /// The background keys carry pixel sizes, e.g. BackgroundAlarms_690x400, so the looked-up
        /// manifest name is prefix + "BackgroundAlarms_690x400.png".
        /// </summary>
        internal static Bitmap Background_Left
        {
            get { return GetBitmap(@"Background110x290"); }
        }

        internal static Bitmap Background_AlarmsTop
        {
            get { return GetBitmap(@"BackgroundAlarms_690x400"); }
        }

        internal static Bitmap Background_EventsTop
        {
            get { return GetBitmap(@"BackgroundEvents_690x400"); }
        }

        /// <summary>
        /// These 16-pixel images share a pattern in which the property name drops the _16 ending
        /// that the key keeps.
        /// </summary>
        internal static Bitmap CameoLive
        {
            get { return GetBitmap(@"CameoLive_16"); }
        }

        internal static Bitmap CameoPlayback
        {
            get { return GetBitmap(@"CameoPlayback_16"); }
        }

        internal static Bitmap CameoDocument
        {
            get { return GetBitmap(@"CameoDocument_16"); }
        }

        internal static Bitmap CameoMap
        {
            get { return GetBitmap(@"CameoMap_16"); }
        }

        internal static Bitmap CameoMapViewPort
        {
            get { return GetBitmap(@"CameoMapViewport_16"); }
        }

        /// <summary>
        /// Camera, Notification and Workflow read images whose keys start with AdvancedOptions, and
        /// Amg reads AMG_16.
        /// </summary>
        internal static Bitmap Camera
        {
            get { return GetBitmap(@"AdvancedOptionsCameras_16"); }
        }

        internal static Bitmap Notification
        {
            get { return GetBitmap(@"AdvancedOptionsNotification_16"); }
        }

        internal static Bitmap Workflow
        {
            get { return GetBitmap(@"AdvancedOptionsWorkflow_16"); }
        }

        internal static Bitmap Amg
        {
            get { return GetBitmap(@"AMG_16"); }
        }

        internal static Bitmap AdditionalData_16
        {
            get { return GetBitmap(@"AdditionalData_16"); }
        }

        #region String resources
        //======================================
        internal static string IDS_TITLEEVENTS
        {
            // The key is in mixed case while the property name is upper case. ResourceManager
            // matches keys case-sensitively by default, so the key text must stay exactly as
            // written.
            get { return GetString("IDS_TitleEvents"); }
        }

        internal static string IDS_TITLEALARMS
        {
            get { return GetString("IDS_TitleAlarms"); }
        }

        internal static string IDS_NEVER
        {
            get { return GetString("IDS_Never"); }
        }

        internal static string IDS_NONE
        {
            get { return GetString("IDS_None"); }
        }

        #region ToolTipps

        //======================================
        internal static string TOOLTIP_BTN_ADD_GRIDLINE
        {
            // The tooltip and menu getters use the property name itself as the key.
            get { return GetString("TOOLTIP_BTN_ADD_GRIDLINE"); }
        }

        internal static string TOOLTIP_BTN_DELETE_GRIDLINE
        {
            get { return GetString("TOOLTIP_BTN_DELETE_GRIDLINE"); }
        }

        internal static string TOOLTIP_BTN_RENAME_GRIDLINE
        {
            get { return GetString("TOOLTIP_BTN_RENAME_GRIDLINE"); }
        }

        internal static string TOOLTIP_BTN_EDIT_GRIDLINE
        {
            get { return GetString("TOOLTIP_BTN_EDIT_GRIDLINE"); }
        }

        internal static string TOOLTIP_BTN_SCRIPTEDITOR
        {
            get { return GetString("TOOLTIP_BTN_SCRIPTEDITOR"); }
        }

        internal static string TOOLTIP_BTN_CLEAR_CELL
        {
            get { return GetString("TOOLTIP_BTN_CLEAR_CELL"); }
        }

        internal static string TOOLTIP_BTN_MANAGE_RESOURCES
        {
            get { return GetString("TOOLTIP_BTN_MANAGE_RESOURCES"); }
        }

        internal static string TOOLTIP_BTN_GLOBAL_SETTINGS
        {
            get { return GetString("TOOLTIP_BTN_GLOBAL_SETTINGS"); }
        }
        
        internal static string TOOLTIP_BTN_CREATE_COMPOUND_EVENT
        {
            get { return GetString("TOOLTIP_BTN_CREATE_COMPOUND_EVENT"); }
        }

        #endregion
        #region MENU

        //======================================
        internal static string MENU_ITEM_COPY_GRIDLINE
        {
            get { return GetString("MENU_ITEM_COPY_GRIDLINE"); }
        }

        internal static string MENU_ITEM_DELETE_GRIDLINE
        {
            get { return GetString("MENU_ITEM_DELETE_GRIDLINE"); }
        }

        internal static string MENU_ITEM_RENAME_GRIDLINE
        {
            get { return GetString("MENU_ITEM_RENAME_GRIDLINE"); }
        }

        internal static string MENU_ITEM_EDIT_GRIDLINE
        {
            get { return GetString("MENU_ITEM_EDIT_GRIDLINE"); }
        }

        internal static string MENU_ITEM_CLEAR_VALUE
        {
            get { return GetString("MENU_ITEM_CLEAR_VALUE"); }
        }

        #endregion

        internal static string CAPTION_GLOBAL_ALARMSETTINGS
        {
            get { return GetString("CAPTION_GLOBAL_ALARMSETTINGS"); }
        }


        internal static string ALARMMODE_FIFO
        {
            get { return GetString("ALARMMODE_FIFO"); }
        }

        internal static string ALARMMODE_LIFO
        {
            get { return GetString("ALARMMODE_LIFO"); }
        }


        internal static string WARNING_REMOVING_CAMEOS
        {
            get { return GetString("WARNING_REMOVING_CAMEOS"); }
        }

        internal static string ERROR_START_SCRIPTEDITOR
        {
            get { return GetString("ERROR_START_SCRIPTEDITOR"); }
        }

        internal static string BACKGROUND_HELPTEXT_ALARMS
        {
            get { return GetString("BACKGROUND_HELPTEXT_ALARMS"); }
        }

        internal static string BACKGROUND_HELPTEXT_EVENTS
        {
            get { return GetString("BACKGROUND_HELPTEXT_EVENTS"); }
        }

        /// <summary>
        /// Like every string getter here, this returns null when the key is found in no culture the
        /// manager can fall back to.
        /// </summary>
        internal static string CLONE_NAME_EXTENSION
        {
            get { return GetString("CLONE_NAME_EXTENSION"); }
        }

        internal static string AUDIO_REPEAT_TIME
        {
            get { return GetString("AUDIO_REPEAT_TIME"); }
        }

        internal static string CONFIRM_DELETE
        {
            get { return GetString("CONFIRM_DELETE"); }
        }

        internal static string IDS_EVENT_GROUPBOX_LABEL
        {
            get { return GetString("IDS_EVENT_GROUPBOX_LABEL"); }
        }

        internal static string NoBlankNamesAllowed
        {
            get { return GetString("NoBlankNamesAllowed"); }
        }

        internal static string DuplicateName
        {
            get { return GetString("DuplicateName"); }
        }

        internal static string AlarmOptionsCaption
        {
            get { return GetString("AlarmOptionsCaption"); }
        }

        internal static string ClearTable
        {
            get { return GetString("ClearTable"); }
        }

        internal static string AlarmTitleAsOsd
        {
            get { return GetString("AlarmTitleAsOsd"); }
        }

        internal static string AlarmTimeAsOsd
        {
            get { return GetString("AlarmTimeAsOsd"); }
        }

        internal static string AlarmDateAsOsd
        {
            get { return GetString("AlarmDateAsOsd"); }
        }

        internal static string AlarmCameraNameAsOsd
        {
            get { return GetString("AlarmCameraNameAsOsd"); }
        }

        internal static string AlarmCameraNrAsOsd
        {
            get { return GetString("AlarmCameraNrAsOsd"); }
        }

        internal static string Osd
        {
            get { return GetString("Osd"); }
        }

        internal static string OnlyOnFirstMonitor
        {
            get { return GetString("OnlyOnFirstMonitor"); }
        }

        /// <summary>
        /// Members from here on are declared public, but because Res itself is internal they are
        /// still reachable only inside this assembly.
        /// </summary>
        public static string Script
        {
            get { return GetString("Script"); }
        }

        internal static string Log
        {
            get { return GetString("Log"); }
        }

        public static string MinimumEventTime
        {
            get { return GetString("MinimumEventTime"); }
        }

        public static string TimeInMilliseconds
        {
            get { return GetString("TimeInMilliseconds"); }
        }

        public static string Schedule
        {
            get { return GetString("Schedule"); }
        }

        /// <summary>
        /// Value for "Type" field for additional data
        /// </summary>
        public static string AdditionalData
        {
            get { return GetString("AdditionalData"); }
        }

        public static string EventOptions
        {
            get { return GetString("EventOptions"); }
        }

        public static string Priority
        {
            get { return GetString("Priority"); }
        }

        public static string Title
        {
            get { return GetString("Title"); }
        }

        public static string Device
        {
            get { return GetString("Device"); }
        }

        public static string Color
        {
            get { return GetString("Color"); }
        }

        public static string BlinkHotspot
        {
            get { return GetString("BlinkHotspot"); }
        }

        public static string OnlyOneMapPerAlarm
        {
            get { return GetString("OnlyOneMapPerAlarm"); }
        }

        /// <summary>
        /// Used for emergency camera and audio contextual alarm
        /// </summary>
        public static string Name
        {
            get { return GetString("Name"); }
        }

        /// <summary>
        /// Used for emergency camera and audio contextual alarm as an account for network address
        /// </summary>
        public static string Address
        {
            get { return GetString("Address"); }
        }

        /// <summary>
        /// Used for emergency camera and audio contextual alarm as an account for network address
        /// </summary>
        public static string Network
        {
            get { return GetString("Network"); }
        }

        /// <summary>
        /// Used for emergency camera and audio contextual alarm
        /// </summary>
        public static string NoRecordingCameras
        {
            get { return GetString("NoRecordingCameras"); }
        }
        
        /// <summary>
        /// Used as a title of a filter dialog. Filter for setting additional data for an alarm
        /// </summary>
        public static string SearchForEvents
        {
            get { return GetString("SearchForEvents"); }
        }        

        public static string MissingEventsPageEventTreeNodes
        {
            get { return GetString("MissingEventsPageEventTreeNodes"); }
        }

        public static string ChangingNodeRequiresSave
        {
            get { return GetString("ChangingNodeRequiresSave"); }
        }

        /// <summary>
        /// Title to "select additional data alarm"
        /// </summary>
        public static string FilterForAlarms
        {
            get { return GetString("FilterForAlarms"); }
        } 

        /// <summary>
        /// EditPrioritiesDialog - setName
        /// </summary>
        public static string EditPrioritiesNewSetName
        {
            get { return GetString("EditPrioritiesNewSetName"); }
        }

        /// <summary>
        /// EditPrioritiesDialog - dialog title
        /// </summary>
        public static string EditPrioritiesTitle
        {
            get { return GetString("EditPrioritiesTitle"); }
        }

        public static string SearchForDevices
        {
            get { return GetString("SearchForDevices"); }
        }

        public static string SelectDevicesFilteredObjects
        {
            get { return GetString("SelectDevicesFilteredObjects"); }
        }

        public static string SelectDevicesDescription
        {
            get { return GetString("SelectDevicesDescription"); }
        }

        public static string SelectDevicesTooMany
        {
            get
            {
                return GetString("SelectDevicesTooMany");
            }
        }

        //DebounceDialog
        public static string DebounceDevicename
        {
            get { return GetString("DebounceDevicename"); }
        }
        public static string DebounceNetworkAddress
        {
            get { return GetString("DebounceNetworkAddress"); }
        }
        public static string DebounceTime
        {
            get { return GetString("DebounceTime"); }
        }
        public static string DebouncePrioritySet
        {
            get { return GetString("DebouncePrioritySet"); }
        }
        public static string DebounceDevice
        {
            get { return GetString("DebounceDevice"); }
        }
        /// <summary>
        /// Used as tool tip on the special setting button on the tab event state device filter
        /// </summary>
        public static string DebounceSetting
        {
            get { return GetString("DebounceSetting"); }
        }
        public static string DebounceSelect
        {
            get { return GetString("DebounceSelect"); }
        }
        public static string DebounceDescription
        {
            get { return GetString("DebounceDescription"); }
        }
        //DebounceSheduleSelector
        public static string TabTitleDebouncing
        {
            get { return GetString("TabTitleDebouncing"); }
        }
        public static string TabTitleEventState
        {
            get { return GetString("TabTitleEventState"); }
        }

        public static string SpecialSettingInfo
        {
            get { return GetString("SpecialSettingInfo"); }
        }

        /// <summary>
        /// Warning set "always" schedule to combinde additional data log cameras.
        /// label Never use as LabelText and TooltipText
        /// </summary>
        public static string AskToSetAlwaysSchedule
        {
            get { return GetString("AskToSetAlwaysSchedule"); }
        }

        /// <summary>
        /// Warning set remove and set "never" schedule to combinde additional data log cameras.
        /// label Never use as LabelText and TooltipText
        /// </summary>
        public static string AskToRemoveAdditionalDataCameras
        {
            get { return GetString("AskToRemoveAdditionalDataCameras"); }
        }

        /// <summary>
        /// Warning set  to combined additional data log cameras of an alarm and set "never" schedule .
        /// label Never use as LabelText and TooltipText
        /// </summary>
        public static string AdditionalDataLogScheduleWarningAtAlarm
        {
            // The key drops the AtAlarm ending that the property name carries.
            get { return GetString("AdditionalDataLogScheduleWarning"); }
        }

        /// <summary>
        /// Warning set  to combined additional data log cameras of an event and set "never" schedule .
        /// label Never use as LabelText and TooltipText
        /// </summary>
        public static string AdditionalDataLogScheduleWarningAtEvent
        {
            get { return GetString("AdditionalDataLogScheduleWarningAtEvent"); }
        }

        /// <summary>
        /// Warning set  to combined additional data log cameras of an event and clone this event and set "never" schedule .
        /// label Never use as LabelText and TooltipText
        /// </summary>
        public static string AdditionalDataLogScheduleWarningAtEventCloneRemove
        {
            get { return GetString("AdditionalDataLogScheduleWarningAtEventCloneRemove"); }
        }

        /// <summary>
        /// Warning set  to combined additional data log cameras of an event and delete this event and put to a 
        /// different alarm and set "never" schedule .
        /// label Never use as LabelText and TooltipText
        /// </summary>
        public static string AdditionalDataLogScheduleWarningAtAlarmScheduleChange
        {
            get { return GetString("AdditionalDataLogScheduleWarningAtAlarmScheduleChange"); }
        }

        /// <summary>
        /// Warning set  to combined additional data log cameras of an event and mass editing of events
        /// and set "never" schedule .
        /// label Never use as LabelText and TooltipText
        /// </summary>
        public static string AdditionalDataLogScheduleWarningAtEventBulkOperation
        {
            get { return GetString("AdditionalDataLogScheduleWarningAtEventBulkOperation"); }
        }

        #endregion

        /// <summary>
        /// Reads the key for the current UI culture through the ResourceManager, falling back along
        /// the culture chain to the neutral resources.
        /// </summary>
        internal static string GetString(string name)
        {
            return rm.GetString(name);
        }

        /// <summary>
        /// Looks up a format string and fills its placeholders; e.g. a resource text "{0} of {1}"
        /// with list 3 and 5 yields "3 of 5". A missing key makes the format string null, which
        /// String.Format rejects with an ArgumentNullException, and a placeholder index beyond the
        /// list length raises a FormatException.
        /// </summary>
        internal static string GetString(string name, params object[] list)
        {
            return String.Format(rm.GetString(name), list);
        }

        #region Bitmap and Object Helper

        /// <summary>
        /// Appends ".png" to the key, so Add_24 resolves to the manifest name prefix +
        /// "Add_24.png", e.g. "A.B.Add_24.png"; the cast assumes GetObject built a Bitmap.
        /// </summary>
        internal static Bitmap GetBitmap(string name)
        {
            return (Bitmap)GetObject(name + ".png", typeof(Bitmap));
        }

        /// <summary>
        /// Opens the embedded stream and passes it to the constructor of the given type that takes
        /// a single Stream argument. The stream is neither closed nor disposed here; a Bitmap built
        /// from a stream needs that stream to stay open for the bitmap's lifetime.
        /// </summary>
        private static object GetObject(string name, Type type)
        {
            // GetManifestResourceStream returns null when no resource carries that exact name, and
            // that null is then passed on as the constructor argument.
            Stream stream = assembly.GetManifestResourceStream(prefix + name);

            return Activator.CreateInstance(type, new object[] { stream });
        }
        #endregion

        /// <summary>
        /// Reads from the component resources field instead of rm, using the key
        /// "resource.Caption6", so this text lives with EventConfigCtrl rather than in the shared
        /// table.
        /// </summary>
        public static string TriggerAlarm
        {
            get { return resources.GetString("resource.Caption6"); }
        }
    }
}
