using System;

namespace Ixdalin.Vms.Core.DibosManager
{
	/// <summary>
	/// Abstract factory to create the internal <see cref="DibosServerProxyBase"/>.
	/// </summary>
	public interface IDibosServerProxyFactory
	{
		/// <summary>
		/// Creates a new <see cref="DibosServerProxyBase"/>.
		/// </summary>
		/// <param name="desc">Descriptor for the DiBOS server.</param>
		/// <returns>New <see cref="DibosServerProxyBase"/> for the specified DiBOS server.</returns>
		DibosServerProxyBase Create( DibosDescriptor desc );

		/// <summary>
		/// Signals wether or not the components process is allowed to cache <see cref="DibosServerProxyBase"/>.
		/// </summary>
		Boolean AllowProxyCaching { get; }
	}
}
