/*
 * Writes timestamped log lines to a shared append-mode file under the common application data
 * folder and echoes each message to the console. One instance is created on first use of the type
 * and exposed through Instance. Every Info, Warn and Error call writes and flushes immediately,
 * and Dispose writes a closing marker and closes the file.
 */
using System;
using System.IO;

namespace Ixdalin.Vms.Core.ServiceInstaller
{
	internal  class Logger : IDisposable
	{
		/// <summary>
		/// If the file cannot be opened, messages still reach the console and Log skips the file.
		/// </summary>
		private Logger ()
		{
			// The resulting path is under CommonApplicationData, e.g.
			// Ixdalin/Vms/Log/ServiceInstaller.log below that folder.
			string path = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.CommonApplicationData), wrapper_log);
			try 
			{
				writer = new StreamWriter (path, true);
			} 
			catch (Exception ex) 
			{
				Warn (String.Format("Logging to File {0} failed: {1}", path, ex.Message));
				writer = null;
			}
			Info ("==================== Log started ====================");
			
		}

		public static Logger Instance
		{
			get {
				return logger;
			}
		}

		public void Warn (string msg)
		{
			Log (CurrentTime + " [WARNING] " + msg);
			Console.WriteLine (msg);
		}

		public void Info (string msg)
		{
			Log (CurrentTime + " [INFO] " + msg);
			Console.WriteLine (msg);
		}

		public void Error (string msg)
		{
			Log (CurrentTime + " [ERROR] " + msg);
			Console.WriteLine (msg);
		}

		private void Log(string logText)
		{
			if (writer != null) {
				writer.WriteLine (logText);
				writer.Flush ();
			}
		}

		private string CurrentTime
		{
			get {
				return DateTime.Now.ToString ();
			}
		}

		#region IDisposable implementation

		public void Dispose ()
		{
			if (writer != null) {

				Info ("==================== Log stopped ====================");
				writer.Flush();
				writer.Close ();
			}
		}
		#endregion
		const string wrapper_log = @"Ixdalin/Vms/Log/ServiceInstaller.log";
		private static Logger logger = new Logger();
		/// <summary>
		/// The writer is static and shared by the one instance; it has no initializer, so the value
		/// the constructor assigns during the logger initializer above is kept.
		/// </summary>
		private static StreamWriter writer;
	}
}
