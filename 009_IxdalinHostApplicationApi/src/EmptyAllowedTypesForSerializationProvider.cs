/*
 * Supplies no extra allowed serialization types, leaving only a binder's built-in list.
 */
using System;
using System.Collections.Generic;

namespace Ixdalin.HostApplication.Api
{
	internal class EmptyAllowedTypesForSerializationProvider : IAllowedTypesForSerializationProvider
	{
		public IEnumerable<Type> GetAllowedTypes()
		{
			return new List<Type>();
		}
	}
}
