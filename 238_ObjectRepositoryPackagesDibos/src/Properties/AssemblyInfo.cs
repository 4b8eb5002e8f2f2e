using System.Runtime.CompilerServices;

// The feature-status verification (145) counts the DiBos server devices.
[assembly: InternalsVisibleTo("Ixdalin.Vms.Core.FeatureStatusVerification")]
// The central server's DiBos adapter (176) creates its devices from the DiBos data objects.
[assembly: InternalsVisibleTo("Ixdalin.Vms.Server.DibosAdapter")]
