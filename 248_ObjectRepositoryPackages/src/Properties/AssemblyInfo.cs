using System.Runtime.CompilerServices;

// The VMS repository access reads the package's internal NVR types (RecordingSettingsModel asks whether an encoder sits
// on an NVR).
[assembly: InternalsVisibleTo("ObjectRepository.Vms")]
