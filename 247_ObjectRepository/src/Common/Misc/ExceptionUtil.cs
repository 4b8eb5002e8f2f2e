using System;
using System.Threading;

namespace ObjectRepository.Common.Misc
{
	/// <summary>
	/// Helper class for exception handling.
	/// </summary>
	internal static class ExceptionUtil
	{
		/// <summary>
		/// Checks a specified exception for criticality.
		/// </summary>
		/// <param name="ex">The exception.</param>
		/// <returns>True if the exception is critical. False otherwise.</returns>
		public static bool IsCritical(Exception ex)
		{
			// Only these runtime failures count as critical. Any other exception, and null,
			// returns false.
			if (ex is OutOfMemoryException) return true;
			if (ex is AppDomainUnloadedException) return true;
			if (ex is BadImageFormatException) return true;
			if (ex is InvalidProgramException) return true;
			if (ex is ThreadAbortException) return true;
			return false;
		}
	}
}
