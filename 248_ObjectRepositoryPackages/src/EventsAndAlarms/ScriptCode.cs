using System;
using System.Text;
using Ixdalin.Vms.Core;

namespace ObjectRepository.Packages.EventsAndAlarms
{
    /// <summary>
    /// Source skeletons of scripts: one method per scriptlet, and the script class around the methods.
    /// </summary>
    internal static class ScriptCode
    {
        /// <summary>
        /// An empty scriptlet method named after the scriptlet, marked with its method id, holding the comment.
        /// </summary>
        public static string GetMethod(Guid methodId, string name, string comment, ScriptLanguage language, ScriptType scriptType)
        {
            StringBuilder code = new StringBuilder();
            code.Append("    // Scriptlet ").Append(methodId.ToString("B")).Append('\n');
            code.Append("    public void ").Append(name).Append("()\n");
            code.Append("    {\n");
            code.Append("        // ").Append(comment).Append('\n');
            code.Append("    }\n\n");
            return code.ToString();
        }

        /// <summary>
        /// The script class of the script type (client scripts run in the client, the others in the server) around the methods.
        /// </summary>
        public static string GetScript(ScriptLanguage language, ScriptType scriptType, string methodCode)
        {
            string className = scriptType == ScriptType.ClientScript ? "ClientScript" : "ServerScript";
            StringBuilder code = new StringBuilder();
            code.Append("using System;\n\n");
            code.Append("public class ").Append(className).Append('\n');
            code.Append("{\n");
            code.Append(methodCode);
            code.Append("}\n");
            return code.ToString();
        }
    }
}
