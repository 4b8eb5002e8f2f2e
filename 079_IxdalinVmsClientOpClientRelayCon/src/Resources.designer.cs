using System.IO;
using System.Resources;

namespace Ixdalin.Vms.Client.OpClient.RelayController
{
	/// <summary>
	///   A strongly-typed resource class, for looking up localized strings, etc.
	/// </summary>
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Resources
	{
		private static global::System.Resources.ResourceManager rm;

		private static global::System.Reflection.Assembly assembly;

		private static string prefix;

		/// <summary>
		///   Looks up a localized string similar to Turn relay on.
		/// </summary>
		internal static string IDS_RELAYON_MENU
		{
			get
			{
				return GetString("IDS_RELAYON_MENU");
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Turn relay off.
		/// </summary>
		internal static string IDS_RELAYOFF_MENU
		{
			get
			{
				return GetString("IDS_RELAYOFF_MENU");
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Relay switch failed.\n You are either not authorized to perform this operation or the relay switch could not be performed due to other reasons.
		/// </summary>
		internal static string IDS_NOACCESS_MESSAGEBOX
		{
			get
			{
				return GetString("IDS_NOACCESS_MESSAGEBOX");
			}
		}

		/// <summary>
		///   Looks up a localized string similar to The relay is in error state!.
		/// </summary>
		internal static string IDS_ERROR_STATE_MESSAGEBOX
		{
			get
			{
				return GetString("IDS_ERROR_STATE_MESSAGEBOX");
			}
		}

		internal static string GetString(string name)
		{
			return rm.GetString(name);
		}

		internal static string GetString(string name, params object[] list)
		{
			return string.Format(rm.GetString(name), list);
		}

		private static object GetObject(string name, System.Type type)
		{
			Stream stream = assembly.GetManifestResourceStream(prefix + name);
			return System.Activator.CreateInstance(type, stream);
		}

		static Resources()
		{
			assembly = typeof(Resources).Assembly;
			prefix = null;
			string[] manifestResourceNames = assembly.GetManifestResourceNames();
			for (int i = 0; i < manifestResourceNames.Length; i++)
			{
				string text = manifestResourceNames[i].ToLower();
				int num = text.LastIndexOf("resources.resources");
				if (num >= 0 && num == text.Length - "resources.resources".Length)
				{
					prefix = manifestResourceNames[i].Substring(0, num);
				}
			}
			rm = new System.Resources.ResourceManager(prefix + "Resources", assembly);
		}
	}
}
