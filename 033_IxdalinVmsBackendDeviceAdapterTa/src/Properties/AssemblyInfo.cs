using System.Runtime.InteropServices;

// CertificateUtility names its HTTPS port binding after this assembly's GUID (the application id).
[assembly: Guid("5c3f7a2e-9b1d-4e8a-a6f4-2d7c0b9e1a53")]
