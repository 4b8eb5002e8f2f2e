using System.Resources;

namespace Ixdalin.Vms.Client.OpClient.Dibos.CameoContent.Resources
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    /// <remarks>
    /// For add and/or remove resources update 'Res.cs'
    /// </remarks>
    internal sealed class Resources
    {
        /// <summary>
        /// Private constructor keeps this type from being created; it serves only as the assembly
        /// marker Res uses.
        /// </summary>
        private Resources()
        {
        }
    }
}
