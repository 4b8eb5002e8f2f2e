using System;
using System.Runtime.Serialization;

namespace Ixdalin.HostApplication.ApiHost
{
    /// <summary>
    /// A host application is used against its rules (started twice, no forms, no main form).
    /// </summary>
    [Serializable]
    public class ApplicationStubException : Exception
    {
        public ApplicationStubException(string message)
            : base(message)
        {
        }

        protected ApplicationStubException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
