/*
 * Declares read-only minimum and maximum storage times as Int32 values.
 */
namespace ObjectRepository.Packages.RecordingSettings {
    using ObjectRepository.Packages.Core;
    using System;

    /// <summary>
    /// Storage settings.
    /// </summary>
    public interface IStorageSettings {
        Int32 MinStorageTime { get; }

        Int32 MaxStorageTime { get; }
    }
}
