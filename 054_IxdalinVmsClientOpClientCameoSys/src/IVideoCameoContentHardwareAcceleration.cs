namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Video
{
    /// <summary>Defines the services for the hardware decoding acceleration.</summary>
    public interface IVideoCameoContentHardwareAcceleration
    {
        /// <summary>Gets a value indicating whether hardware acceleration is supported.</summary>
        /// <value>true if hardware acceleration is supported, false if not.</value>
        bool SupportsHardwareAcceleration { get; }

        /// <summary>Gets a value indicating whether hardware acceleration is enabled.</summary>
        /// <value>true if hardware acceleration is enabled, false if not.</value>
        bool IsHardwareAccelerationEnabled { get; }

        /// <summary>Sets hardware acceleration.</summary>
        /// <param name="enable">true to enable, false to disable.</param>
        void SetHardwareAcceleration(bool enable);

        /// <summary>Changes the level of information given in the diagnostic display.</summary>
        /// <param name="diagnosticsLevel">The level of diagnostic information. 0 disables the display of information,
        /// higher values increase the level of information.</param>
        void DisplayDiagnosticsInfo(int diagnosticsLevel);

        /// <summary>Gets a value indicating whether this object is diagnostics information shown.</summary>
        /// <value>true if this object is diagnostics information shown, false if not.</value>
        bool IsDiagnosticsInfoDisplayed { get; }
    }
}
