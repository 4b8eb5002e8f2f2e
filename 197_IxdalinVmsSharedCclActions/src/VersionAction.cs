using System;
using System.Globalization;
using System.Reflection;
using Ixdalin.Vms.Shared.CclParser;

namespace Ixdalin.Vms.Shared.CclActions
{
	/// <summary>
	/// This Action class implements behavior for the 
	/// "version" Command. "version" command prints
	/// the product banner, the version and the current time.
	/// </summary>
	public class VersionAction : ICmdAction
	{

		private IDataWriter writer;

		public VersionAction (IDataWriter writer)
		{
			this.writer = writer;
		}
		/// <summary>
		/// Execute Method is implemented from the 
		/// ICmdAction interface.
		/// </summary>
		public void Execute (ICclCommand cmd)
		{
			writer.WriteLine (" Ixdalin Security Systems");
			writer.WriteLine (" Copyright (c) 2007-2008 Ixdalin Security Systems");
			writer.WriteLine (" All Rights Reserved  Ixdalin GmbH");
			writer.WriteLine (" Ixdalin Video Management System");
			// ToString(3) prints major.minor.build, and the revision follows as the build label.
			Version version = Assembly.GetExecutingAssembly ().GetName ().Version;
			writer.WriteLine (" " + version.ToString (3) + " Build " + version.Revision);
			writer.WriteLine (" ");
			// A fixed en-US culture keeps the day name and layout the same on every machine
			// locale.
			writer.WriteLine (
				System.DateTime.Now.ToString (
					"ddd MM-dd-yy  HH:mm:ss", new CultureInfo ("en-US", false)));
			writer.StartNewLine ();
			writer.StartNewLine ();
		}
	}
}
