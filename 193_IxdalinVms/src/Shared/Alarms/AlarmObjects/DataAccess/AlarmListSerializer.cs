/*
 * Saves and loads a list of alarms on a stream. The header holds the version string and the server
 * id, followed by a SHA-256 hash and the BinaryFormatter payload, each written through
 * SerializationHelper as a length-prefixed block, and Read consumes them in the same order Write
 * produced them. On load the hash is checked before anything is deserialized.
 * SanitizingDeserializationBinder then maps each type name to a Type only when the type carries
 * WellKnownGartevoTypeAttribute or matches a whitelisted type by full name, otherwise to object.
 * When the saved version differs from the current one, matching assemblies are loaded by simple
 * name.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Ixdalin.Utilities;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;
using log4net;

namespace Ixdalin.Vms.Shared.Alarms.AlarmObjects.DataAccess
{
    public class AlarmListSerializer : IAlarmListSerializer
    {
        /// <summary>
        /// The binder compares these by FullName only, so a type from any assembly with the same
        /// full name passes.
        /// </summary>
        private IEnumerable<Type> WhiteListedTypes { get; }
        private static readonly ILog Logger = LogManager.GetLogger(typeof(AlarmListSerializer));

        public AlarmListSerializer(IEnumerable<Type> whiteListedTypes)
        {
            WhiteListedTypes = whiteListedTypes;
        }

        [SuppressMessage("Microsoft.CodeQuality", "CA1812:AvoidUninstantiatedInternalClasses",
            Justification = "Is used for serialization/deserialization of alarms.")]
        internal class SanitizingDeserializationBinder : SerializationBinder
        {
            private readonly IEnumerable<Type> whiteListedTypes;

            public bool VersionIndependent { get; set; }

            /// <summary>
            /// In version-independent mode, assemblies whose names start with one of these prefixes
            /// are loaded by simple name; all others keep their full name.
            /// </summary>
            private readonly string[] gartevoAssemblyPrefixes = new[] { "Ixdalin.Vms.", "ObjectRepository" };

            public SanitizingDeserializationBinder(IEnumerable<Type> whiteListedTypes)
            {
                this.whiteListedTypes = whiteListedTypes;
            }

            protected (Type resultType, Type[] innerTypes) GetGenericType(string assemblyName, string typeName)
            {
                return SafeSelectOrDefault(
                    () =>
                    {
                        Match match = Regex.Match(typeName, @"^(?<genericTypeName>[^\[]+)\[\[(?<actualTypeName>[^\]]*)\](,\[(?<actualTypeName>[^\]]*)\])*\]$");
                        if (match.Success)
                        {
                            var resultType = Assembly.Load(assemblyName).GetType(match.Groups["genericTypeName"].Value);
                            Type[] typeParameters = match.Groups["actualTypeName"].Captures.Cast<Capture>().Select(
                                c =>
                                    {
                                        // The last four comma groups are taken as assembly name,
                                        // version, culture and public key token; Substring(1) then
                                        // drops the leading comma.
                                        Match innerMatch = Regex.Match(c.Value, @"^(?<typeName>.*)(?<assemblyName>(,[^,]+){4})$");
                                        string innerAssemblyName = innerMatch.Groups["assemblyName"].Value.Substring(1).Trim();
                                        var innerTypeName = innerMatch.Groups["typeName"].Value.Trim();
                                        var (innerResultType, innerTypeParameters) = GetGenericType(innerAssemblyName, innerTypeName);
                                        var innerType = innerResultType;
                                        return innerType;
                                    }).ToArray();
                            return (resultType, typeParameters);
                        }

                        var assemblyToBeLoaded = VersionIndependent && gartevoAssemblyPrefixes.Any(x => assemblyName.StartsWith(x)) ? assemblyName.Split(new[] { ',' }).First() : assemblyName;
                        var type = Assembly.Load(assemblyToBeLoaded)?.GetType(typeName) ?? typeof(object);
                        return (type, new Type[0]);
                    },
                    (typeof(object), new Type[0]),
                    $"Exception when trying to load type '{typeName}' from assembly '{assemblyName}' is unexpected and ignored.");
            }

            /// <summary>
            /// BinaryFormatter calls this for every type it meets in the stream; a non-critical
            /// exception is logged and turns the type into object rather than stopping the read.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                return SafeSelectOrDefault(() => DoBindToType(assemblyName, typeName), typeof(object), $"Exception when trying to load type '{typeName}' from assembly '{assemblyName}' is unexpected and ignored.");
            }

            private Type DoBindToType(string assemblyName, string typeName)
            {
                if (Logger.IsDebugEnabled)
                {
                    Logger.Debug($"Trying to load assembly '{assemblyName}' in order to deserialize type '{typeName}'");
                }

                var (resultType, innerTypes) = GetGenericType(assemblyName, typeName);
                // The outer type and every generic argument must each pass the check; if any one
                // fails, the whole type resolves to object and a warning is logged.
                if (!(new[] { resultType }).Concat(innerTypes).All(
                            type => type.GetCustomAttributes<WellKnownGartevoTypeAttribute>().Any() || whiteListedTypes.Any(x => x.FullName == type.FullName)))
                {
                    if (Logger.IsWarnEnabled)
                    {
                        Logger.Warn($"Type '{typeName}' from assembly '{assemblyName}' is unexpected and ignored.");
                    }

                    return typeof(object);
                }

                // Generic types are closed again from the resolved parts, e.g. List`1 with one
                // resolved argument T becomes List<T>.
                return innerTypes.Any() ? resultType.MakeGenericType(innerTypes) : resultType;
            }

            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Intentional")]
            [SuppressMessage("Microsoft.ReliabilityInternal", "CA2001:AvoidCallingProblematicMethods", Justification = "Intentional")]
            private TResult SafeSelectOrDefault<TResult>(Func<TResult> func, TResult defaultValue, string defaultMessage)
            {
                try
                {
                    return func.Invoke();
                }
                catch (Exception ex)
                {
                    if (ExceptionHandler.IsCritical(ex))
                    {
                        throw;
                    }

                    Logger.Error(defaultMessage);
                    return defaultValue;
                }
            }
        }

        /// <summary>
        /// Virtual, so a subclass can supply a different binder; writing always passes false here,
        /// while reading passes true when the saved version differs.
        /// </summary>
        protected virtual SerializationBinder GetSerializationBinder(IEnumerable<Type> whiteListedTypes, bool versionIndepent)
        {
            return new SanitizingDeserializationBinder(whiteListedTypes)
            {
                VersionIndependent = versionIndepent
            };
        }

        public void Write(Stream stream, List<IAlarm> alarmList, Version currentVersion, Guid serverId)
        {
            WriteHeader(stream, currentVersion, serverId);
            WriteAlarmList(alarmList, stream);
        }

        public List<IAlarm> Read(Stream stream, Version currentVersion, Guid currentServerId)
        {
            return Read(stream, currentVersion, currentServerId, out _, out _);
        }

        /// <summary>
        /// readVersion is parsed with new Version, which throws on a string that is not a valid
        /// version; the raw string is passed on separately for the version comparison.
        /// </summary>
        public List<IAlarm> Read(Stream stream, Version currentVersion, Guid currentServerId, out Version readVersion, out Guid readServerId)
        {
            ReadHeader(stream, out var savedVersion, out readServerId);
            readVersion = new Version(savedVersion);
            return ReadAlarmList(stream, currentVersion, currentServerId, savedVersion, readServerId);
        }

        private List<IAlarm> ReadAlarmList(Stream stream, Version currentVersion, Guid currentServerId, string savedVersion, Guid savedServerId)
        {
            List<IAlarm> alarmList = new List<IAlarm>();
            // The hash block comes before the data block, matching WriteAlarmList; each block is
            // length-prefixed, so reading them in another order would misread the stream.
            byte[] hash = SerializationHelper.Deserialize<byte[]>(stream);
            byte[] data = SerializationHelper.Deserialize<byte[]>(stream);

            // A different server id only logs a warning; the alarms are still loaded.
            if (savedServerId != currentServerId)
            {
                Logger.WarnFormat("The storage file with alarms has been created with by a different Management Server system (with server id '{0}')", savedServerId);
            }

            using (MemoryStream memoryStream = new MemoryStream(data))
            {
                using (SHA256 sha256Hash = SHA256.Create())
                {
                    // The hash covers the whole data block as read, so any change to the payload
                    // throws SecurityException before BinaryFormatter sees it.
                    var computedHash = sha256Hash.ComputeHash(memoryStream);
                    if (!hash.SequenceEqual(computedHash))
                    {
                        throw new SecurityException("Hash value cannot be verified!");
                    }

                    // ComputeHash read the stream to its end, so it is rewound before
                    // deserializing.
                    memoryStream.Position = 0;

                    bool sameVersion = string.Compare(currentVersion.ToString(), savedVersion, StringComparison.InvariantCultureIgnoreCase) == 0;
                    var binaryFormatter = new BinaryFormatter
                    {
                        Binder = GetSerializationBinder(WhiteListedTypes, !sameVersion)
                    };

                    if (!sameVersion)
                    {
                        binaryFormatter.AssemblyFormat = FormatterAssemblyStyle.Simple;
                        Logger.WarnFormat("The storage file with alarms has been created with a previous GARTEVO version ('{0}')", savedVersion);
                    }

                    // The root object must be an IEnumerable<IAlarm>; if the binder mapped the
                    // root's type to object, this cast throws.
                    alarmList = ((IEnumerable<IAlarm>)binaryFormatter.Deserialize(memoryStream)).ToList();
                }
            }

            return alarmList;
        }

        private static void ReadHeader(Stream stream, out string savedVersion, out Guid savedServerId)
        {
            savedVersion = SerializationHelper.Deserialize<string>(stream);
            savedServerId = SerializationHelper.Deserialize<Guid>(stream);
        }

        private static void WriteHeader(Stream stream, Version currentVersion, Guid serverId)
        {
            SerializationHelper.Serialize(currentVersion.ToString(), stream);
            SerializationHelper.Serialize(serverId, stream);
        }

        private void WriteAlarmList(List<IAlarm> alarmList, Stream stream)
        {
            byte[] data = SerializeAlarms(alarmList);

            using (SHA256 sha256Hash = SHA256.Create())
            {
                // The hash is written before the data, the order ReadAlarmList expects.
                SerializationHelper.Serialize(sha256Hash.ComputeHash(data, 0, data.Length), stream);
                SerializationHelper.Serialize(data, stream);
            }
        }

        private byte[] SerializeAlarms(List<IAlarm> alarmList)
        {
            byte[] data = new byte[0];

            var binaryFormatter = new BinaryFormatter
            {
                Binder = GetSerializationBinder(WhiteListedTypes, false)
            };

            using (var ms = new MemoryStream())
            {
                binaryFormatter.Serialize(ms, alarmList);
                data = ms.GetBuffer();
            }

            return data;
        }
    }
}
