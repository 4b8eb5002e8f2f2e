using System;
using System.Reflection;
using log4net;

namespace Ixdalin.Vms.Core.VideoSDK
{
    /// <summary>Writes a message of a class's method to that class's log4net logger (125's scans).</summary>
    public static class Log
    {
        public static void Debug(Type type, MethodBase method, string message)
        {
            LogManager.GetLogger(type).DebugFormat("{0}: {1}", method.Name, message);
        }
    }
}
