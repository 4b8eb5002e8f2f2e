/*
 * Finds the assembly's string resources when the type loads and serves strings from them. The
 * static constructor keeps the prefix of the embedded name ending in Resources.resources and
 * builds the one ResourceManager that every GetString call uses.
 */
namespace ObjectRepository.Packages.Allegiant
{
	using System;
	using System.IO;
	using System.Reflection;
	using System.Resources;

	internal class Resources
	{
		private static ResourceManager rm;
		private static Assembly assembly;
		private static string prefix;

		public Resources()
		{
		}

		internal static string EncoderName
		{
			get
			{
				return Resources.GetString("IDS_ALLEGIANT_ENCODER_NAME");
			}
		}

		static Resources()
		{
			Resources.assembly = typeof(Resources).Assembly;
			Resources.prefix = null;
			string[] manifestResourceNames = Resources.assembly.GetManifestResourceNames();
			for (int i = 0; i < manifestResourceNames.Length; i++)
			{
				string resourceName = manifestResourceNames[i];
				int suffixIndex = resourceName.ToLower().LastIndexOf("resources.resources");
				// The case-insensitive match must end the name, and the last matching name wins.
				// For Foo.Bar.Resources.resources the prefix is "Foo.Bar." and the base name is
				// Foo.Bar.Resources.
				if (suffixIndex >= 0 && suffixIndex == resourceName.Length - "resources.resources".Length)
				{
					Resources.prefix = resourceName.Substring(0, suffixIndex);
				}
			}
			// With no match the prefix stays null, so the base name is plain Resources.
			Resources.rm = new ResourceManager(Resources.prefix + "Resources", Resources.assembly);
		}

		internal static string GetString(string name)
		{
			return Resources.rm.GetString(name);
		}

		internal static string GetString(string name, params object[] list)
		{
			return string.Format(Resources.rm.GetString(name), list);
		}

		private static object GetObject(string name, Type type)
		{
			Stream manifestResourceStream = Resources.assembly.GetManifestResourceStream(Resources.prefix + name);
			return Activator.CreateInstance(type, new object[]
			{
				manifestResourceStream
			});
		}
	}
}
