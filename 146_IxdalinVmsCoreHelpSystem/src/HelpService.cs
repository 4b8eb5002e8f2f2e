using System;
using System.IO;
using System.Threading;
using System.Collections;
using System.Xml;
using System.Windows.Forms;
using System.Reflection;

using log4net;
using Ixdalin.Utilities;

namespace Ixdalin.Vms.Core.HelpSystem
{
    /// <summary>
    /// Enum to describe the result of the help call 
    /// </summary>
    public enum ErrorStatus
    {
        /// <summary>
        ///Help was found 
        /// </summary>
        Ok = 0, 
        /// <summary>
        /// HelpFile is missing
        /// </summary>
        NoHelpFile,
        /// <summary>
        /// No Help too id
        /// </summary>
        NoTopic,
        /// <summary>
        ///  Mapping XML is missing
        /// </summary>
        NoXMLEntries 
    }

   public class Service
   {
       #region enum/struct defines used in Mapping-XML

       ///<summary>
       /// Tags used in the XML configuration File
       /// </summary>
       private class XMLTags
       {   
            public const string HelpMap ="HelpMap";
            public const string Help="Help";
            public const string GUID = "GUID";
            public const string Description = "Description";
            public const string HtmlPage = "HtmlPage";
      };

       #endregion enum/struct defines used in configuration-XML
       #region public method

        /// <summary>
        /// Get the GARTEVO help for given id
        /// -Check HelpFile in Config File, if missing use the HelpFile in the assembly directory
		/// -Check if there is a specific language folder first, e.g. /de-DE, if not try the
        ///   application wide language folder, e.g. /de 
	    /// -Try to find the Help topic with the given guid in the GUID Map file
        /// </summary>
        /// <param name="ctrl">Control which request the help, necessary for mapping</param>
        /// <param name="gartevoHelpId">GUID to identifiy the help within the GARTEVO Help File</param>
        /// <returns>ErrorState</returns>
        public static ErrorStatus ShowHelp(Control ctrl, Guid gartevoHelpId)
        {
            // Get the chm fileName and construct full path, make sure that 
            // it only get called from a control
           string helpfile = Application.StartupPath + @"\" +
                        ConfigReader.GetString("Helpfile", String.Empty);
            
           // The file name comes from config relative to the startup folder. A missing key leaves
           // only the folder, which ends in NoHelpFile.
           return ShowHelp(ctrl, gartevoHelpId, helpfile);
        } // ShowHelp


        /// <summary>
        /// Same as ShowHelp but use the Viewer HelpFile
        /// </summary>
        public static ErrorStatus ShowViewerHelp(Control ctrl, Guid gartevoHelpId)
        {
            string helpfile = Application.StartupPath + @"\" +
                    ConfigReader.GetString("HelpfileViewer", String.Empty);
            return ShowHelp(ctrl, gartevoHelpId, helpfile);
        } // ShowViewerHelp

        /// <summary>
        /// Same as ShowHelp but use the API Script HelpFile
        /// </summary>
        public static ErrorStatus ShowAPIScriptHelp(Control ctrl, Guid gartevoHelpId)
        {
            // Get the chm fileName and construct full path, make sure that 
            // it only get called from a control
            string helpfile = Application.StartupPath + @"\" +
                        ConfigReader.GetString("ScriptAPIHelpfile", String.Empty);

            return ShowHelp(ctrl, gartevoHelpId, helpfile);
        } // ShowAPIScriptHelp

        #endregion
        #region private method

        /// <summary>
        /// Get the GARTEVO help for given id
        /// -Check HelpFile in Config File, if missing use the HelpFile in the assembly directory
		/// -Check if there is a specific language folder first, e.g. /de-DE, if not try the
        ///   application wide language folder, e.g. /de 
	    /// -Try to find the Help topic with the given guid in the GUID Map file
        /// </summary>
        private static ErrorStatus ShowHelp(Control ctrl, Guid gartevoHelpId, string helpfile)
        {
            logger.InfoFormat("Requesting help topic for GUID {0}", gartevoHelpId);

            // The UI culture of the calling thread decides the folder, so call this from the UI
            // thread.
            string culture = Thread.CurrentThread.CurrentUICulture.Name;
            // An empty result means neither the culture folder nor its parent folder holds the
            // file. The caller then uses the path in the startup folder.
            string langFile = CheckHelpFile(helpfile, culture);

            // no language file, use the default file
            if (langFile == "")
            {
                // extract file name
                string helpfilename = Path.GetFileName(helpfile);
                // This finds the last backslash, so an empty config value gives the startup folder
                // plus a trailing backslash and a file name of "". That path fails File.Exists and
                // returns NoHelpFile.
                string helpDir = helpfile.Substring(0, helpfile.LastIndexOf("\\"));
                helpfile = helpDir + "\\" + helpfilename;

                // Check if Helpfile exist in directory
                if (!File.Exists(helpfile))
                    return ErrorStatus.NoHelpFile;
            }
            else
            {
                // The language file is used as-is, because CheckHelpFile has already confirmed
                // that it exists.
                helpfile = langFile;
            }

            // No xml Map file, no translation for IDs
            if (IdMap == null || IdMap.Count < 1)
            {
                // An empty or unreadable map blocks all help, even when the help file exists.
                // Nothing opens in that case.
                return ErrorStatus.NoXMLEntries;
            }

            // Look for help id
            string helpTopic = (string)IdMap[gartevoHelpId];
            logger.InfoFormat("GUID {0} mapped to help topic {1}", gartevoHelpId, 
                string.IsNullOrEmpty(helpTopic) ? "NONE" : helpTopic);

            // No entry for this Id, use an empty help topic
            helpTopic = helpTopic ?? String.Empty;

            // Call the help
            Help.ShowHelp(ctrl, helpfile, helpTopic);

            // Ok means the file and the map were found. It does not mean the topic exists inside
            // the help file.
            return ErrorStatus.Ok;
        } // ShowHelp


       // Check if there is a specific language folder e.g. de-DE, otherwise
       // a language folder e.g. de which contains help files for all languages de_DE, de_CH...
       private static string CheckHelpFile(string helpfile, string culture)
       {
           string helpfilename = Path.GetFileName(helpfile);
           string helpDir = helpfile.Substring(0, helpfile.LastIndexOf("\\"));
           helpfile = helpDir + "\\" + culture + "\\" + helpfilename;

           if (!File.Exists(helpfile))
           {
               // This falls back from a specific culture folder to its parent, e.g. "de-CH"
               // becomes "de". It trims only the last segment, so "zh-Hans-CN" becomes "zh-Hans".
               // An invariant culture ("") has no dash and gives no language file.
               int dashIndex = culture.LastIndexOf("-");
               if (dashIndex < 0)
                   return "";
               culture = culture.Substring(0, dashIndex);
               helpfile = helpDir + "\\" + culture + "\\" + helpfilename;
               if (!File.Exists(helpfile))
                   return "";
           }
           return helpfile;
       } // CheckHelpFile

       private static Hashtable IdMap
       {
            get {
                // Map size is fixed, so load it only once
                // HashMap Table for the ids loaded from the xml map file, holds
                // the information form Id to the entry in the  html help file
                if (iDMap == null) 
                {
                    // Initialize xml map table
                    iDMap = new Hashtable();

                    // This resource name must match the embedded file's namespace and path. If it
                    // is not found the stream is null and XmlDocument.Load throws something other
                    // than XmlException, which this catch does not handle.
                    using (Stream sr = typeof(Service).Assembly.GetManifestResourceStream(@"Ixdalin.Vms.Core.HelpSystem.XMLMap.HelpMap.xml"))
                    {
                        try
                        {
                            XmlDocument doc = new XmlDocument();
                            doc.Load(sr);

                            XmlNodeList nodes = doc.GetElementsByTagName(XMLTags.Help);
                            
                            // This is declared outside the loop, so when a GUID fails to parse the
                            // log shows the last GUID that parsed, or Guid.Empty.
                            Guid guid = Guid.Empty;
                            // Save the id-helpID mapping in a hashtable
                            foreach (XmlNode node in nodes)
                            {
                                try
                                {
                                    // Each entry is parsed on its own, so a bad GUID, a missing
                                    // attribute or a duplicate GUID (Hashtable.Add throws) only
                                    // skips that entry and the rest of the map still loads.
                                    guid = new Guid(node.Attributes[XMLTags.GUID].Value);
                                    iDMap.Add(guid, node.Attributes[XMLTags.HtmlPage].Value);
                                }
                                catch (Exception e)
                                {
                                    logger.Error("Error in reading HelpMap.xml, maybe wrong guid"+ guid.ToString(), e);
                                }
                            }
                        }
                        catch (XmlException e)
                        {
                            // invalidate Xml map, no translation in ui language
                            iDMap = null;
                            logger.Error("There is a load or parse error in the XML. ", e);
                        }
                    }
                }
                // After a parse error this returns null and the next call tries to load again.
                // After a successful load, even an empty one, the table is kept and never reread.
                return iDMap;

            }
        } // IdMap

        /// <summary>
        ///  No instances of this class are provied
        ///  only access via static function
        /// </summary>
        private Service()
        {
        }
        #endregion  private method
        #region private member
        /// <summary>
        /// This is static so that the static members, including the lazy map loader, can log
        /// without an instance.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(Service));
        // Table of help topics by GUID
        private static Hashtable iDMap;

        #endregion  private member
    } //HelpService
} // NameSpace
