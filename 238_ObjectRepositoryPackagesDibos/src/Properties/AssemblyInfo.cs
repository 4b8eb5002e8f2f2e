using System.Runtime.CompilerServices;

// The feature-status verification (145) counts the DiBos server devices.
[assembly: InternalsVisibleTo("Ixdalin.Vms.Core.FeatureStatusVerification")]
