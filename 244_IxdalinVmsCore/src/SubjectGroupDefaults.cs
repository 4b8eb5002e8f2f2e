using System.Drawing;

namespace Ixdalin.Vms.Core.EventTreeDefines
{
    /// <summary>
    /// The default subject group: created by the repository at install, and the alarm defaults of
    /// face recognition events (subjects without a group of their own fall into it).
    /// </summary>
    public static class SubjectGroupDefaults
    {
        public const string SubjectGroupDefaultGroupName = "Default Group";

        public const string SubjectGroupDefaultTitle = "Face recognized";

        public static readonly Color SubjectGroupDefaultDisplayColor = Color.Orange;
    }
}
