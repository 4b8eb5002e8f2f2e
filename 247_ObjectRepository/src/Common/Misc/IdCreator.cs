using System;
using System.Runtime.InteropServices;

namespace ObjectRepository.Common.Misc
{
	/// <summary>
	/// Helper class to create globally unique identifiers.
	/// </summary>
	internal static class IdCreator
	{
		/// <summary>
		/// Creates a new globally unique identifier.
		/// </summary>
		/// <returns>The newly created identifier.</returns>
		public static Guid NewGuid()
		{
			// Each call returns a new random Guid from Guid.NewGuid.
			return Guid.NewGuid();
		}
	}
}
