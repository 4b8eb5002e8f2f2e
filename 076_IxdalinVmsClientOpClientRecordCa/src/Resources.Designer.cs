namespace Ixdalin.Vms.Client.OpClient.RecordCameraController
{
	using System.Reflection;
	using System.Resources;
	using System.IO;
	using System;
	using System.Drawing;

	internal class Resources
	{
		//
		// The following is the code which is normally generated in designer-initialized components.
		//
		#region RC-Initialization
		private static ResourceManager rm;
		private static Assembly assembly;
		private static String prefix ;

		internal static String IDS_STOPRECORDCAMERA_MENU_DISPLAYNAME
		{
			get
			{
				return GetString("IDS_STOPRECORDCAMERA_MENU_DISPLAYNAME");
			}
		}

		internal static String IDS_RECORDCAMERA_MENU_DISPLAYNAME
		{
			get
			{
				return GetString("IDS_RECORDCAMERA_MENU_DISPLAYNAME");
			}
		}

		internal static String IDS_NOCAMEO_SELECTED_MESSAGEBOX
		{
			get
			{
				return GetString("IDS_NOCAMEO_SELECTED_MESSAGEBOX");
			}
		}

		internal static String IDS_WRONGCAMEO_SELECTED_MESSAGEBOX
		{
			get
			{
				return GetString("IDS_WRONGCAMEO_SELECTED_MESSAGEBOX");
			}
		}

		internal static String IDS_RECORDER_NOTRUNNING_MESSAGEBOX
		{
			get
			{
				return GetString("IDS_RECORDER_NOTRUNNING_MESSAGEBOX");
			}
		}

		internal static String IDS_RECORD_TOOLTIP
		{
			get
			{
				return GetString("IDS_RECORD_TOOLTIP");
			}
		}

		internal static String IDS_NOTACAMERA_MESSAGEBOX
		{
			get
			{
				return GetString("IDS_NOTACAMERA_MESSAGEBOX");
			}
		}

		static Resources()
		{
			//Setup of Resources for ths assembly
			assembly = typeof(Resources).Assembly;
			foreach (string res in assembly.GetManifestResourceNames())
			{
				int index = res.ToLower().LastIndexOf("resources.resources");
				if (index >= 0 && index == (res.Length - "resources.resources".Length))
				{
					prefix = res.Substring(0 , index);
				}
			}

			// Initialize a new instance of the ResourceManager class.
			rm = new ResourceManager(prefix + "Resources", assembly);
		}

		#endregion

		#region Methods

		internal static string GetString(string name)
		{
			return rm.GetString(name);
		}

		internal static string GetString(string name, params object[] list)
		{

			string res = rm.GetString(name);
			return String.Format(res, list);
		}

		internal static Bitmap GetBitmap(string name)
		{
			return (Bitmap) GetObject(name+".png", typeof(Bitmap));
		}

		private static Object GetObject(string name, Type type)
		{
			//find in the resource
			Stream resStream = assembly.GetManifestResourceStream(prefix + name);
			return Activator.CreateInstance(type, new object[] {resStream});
		}
		#endregion

	}

}
