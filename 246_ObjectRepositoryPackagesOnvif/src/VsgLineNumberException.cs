using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ObjectRepository.Packages.Onvif
{
    /// <summary>
    /// Exception for exceeded allowed gateway lines.
    /// </summary>
    [Serializable]
    public class VsgLineNumberException : Exception
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VsgLineNumberException"/> class.
        /// </summary>
        public VsgLineNumberException()
        {
            // The device type name is set to empty rather than null here, so readers never see
            // null from this constructor. The limit stays at 0.
            DeviceTypeName = string.Empty;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="VsgLineNumberException"/> class.
        /// </summary>
        /// <param name="maxLineNumberAllowed">
        /// The maximum line number allowed.
        /// </param>
        /// <param name="deviceTypeName">
        /// The device type name.
        /// </param>
        public VsgLineNumberException(int maxLineNumberAllowed, string deviceTypeName)
            : base(string.Format("The maximum Gateway number for {0} is reached. Max allowed: {1}.", deviceTypeName, maxLineNumberAllowed))
        {
            DeviceTypeName = deviceTypeName;
            MaxLineNumberAllowed = maxLineNumberAllowed;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="VsgLineNumberException"/> class.
        /// </summary>
        /// <param name="message">
        /// The message that describes the error.
        /// </param>
        public VsgLineNumberException(string message)
            : base(message)
        {
            DeviceTypeName = string.Empty;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="VsgLineNumberException"/> class.
        /// </summary>
        /// <param name="message">
        /// The error message that explains the reason for the exception.
        /// </param>
        /// <param name="innerException">
        /// The inner Exception.
        /// </param>
        public VsgLineNumberException(string message, Exception innerException)
            : base(message, innerException)
        {
            DeviceTypeName = string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VsgLineNumberException"/> class. 
        /// Initializes a new instance of the <see cref="Exception"/> class with serialized data.
        /// </summary>
        /// <param name="info">
        /// The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.
        /// </param>
        /// <param name="context">
        /// The <see cref="StreamingContext"/> that contains contextual information about the source or destination.
        /// </param>
        /// <exception cref="ArgumentNullException">The <paramref name="info"/> parameter is null. 
        /// </exception>
        /// <exception cref="SerializationException">The class name is null or <see cref="Exception.HResult"/> is zero (0). 
        /// </exception>
        protected VsgLineNumberException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The base constructor has already run by this point, so this null check only guards
            // the reads below.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            
            DeviceTypeName = (string)info.GetValue("DeviceTypeName", typeof(string));
            MaxLineNumberAllowed = (int)info.GetValue("MaxLineNumberAllowed", typeof(int));
        }

        #endregion

        #region Methods

        /// <inheritdoc/>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base call comes before the null check, so a null info is reported by the base
            // call rather than by this check.
            base.GetObjectData(info, context);
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("DeviceTypeName", DeviceTypeName);
            info.AddValue("MaxLineNumberAllowed", MaxLineNumberAllowed);
        }
        #endregion

        #region DeviceTypeName Property
        /// <summary>
        /// Gets the name of the device type.
        /// </summary>
        /// <value>The name of the device type.</value>
        public string DeviceTypeName { get; private set; }

        #endregion

        #region MaxLineNumberAllowed Property
        /// <summary>
        /// Gets the maximum line number allowed.
        /// </summary>
        /// <value>The maximum line number allowed.</value>
        public int MaxLineNumberAllowed { get; private set; }
        #endregion


    }
}
