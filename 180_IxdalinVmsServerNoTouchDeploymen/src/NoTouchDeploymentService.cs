using System;
using System.IO;
using System.Xml;
using System.Collections;

using log4net;
using Ixdalin.Remoting.Interfaces;
using Ixdalin.Vms.Backend.Shared.Utilities;

namespace Ixdalin.Vms.Server.NoTouchDeploymentService
{
	public class NoTouchDeploymentService : MarshalByRefObject, INoTouchDeployment
	{
		#region Fields and Properties

		private static NoTouchDeploymentService instance = new NoTouchDeploymentService();
		/// <summary>
		/// Relative, so it resolves against the process working directory.
		/// </summary>
		private const string UpdateDirectory = @"..\Update";
		private const string ConfigExtension = "*.config";
		private Hashtable readerMap;
		private ILog logger = LogManager.GetLogger(typeof(NoTouchDeploymentService));
		private object readerMapLock = new object();

		System.Version INoTouchDeployment.UpdateVersion
		{
			get
			{
				return GetUpdateVersion();
			}
		}

		#endregion

		#region Constructor

		private NoTouchDeploymentService(){}

		#endregion

		/// <summary>
		/// Private helper function that returns the filename of the config file in the update directory.
		/// If the config file name cannot be determined, returns an empty string.
		/// </summary>
		/// <returns></returns>
		private string GetConfigFileName()
		{
			try
			{
				DirectoryInfo updateDirectory = new DirectoryInfo(UpdateDirectory);
				FileInfo[] configFiles = updateDirectory.GetFiles(ConfigExtension);
				// Only the first *.config match is used, in the order GetFiles returns; with none,
				// the index throws and the catch yields an empty string.
				return Path.Combine(UpdateDirectory, configFiles[0].Name);
			}
			catch (Exception e)
			{
				// In case of an exception return an empty string
				logger.Error(e);
				return String.Empty;
			}
		}

		/// <summary>
		/// Private helper function that returns the new version of the server from the current config file.
		/// If the version number cannot be determined it returns 0.0.0.0
		/// </summary>
		/// <returns></returns>
		private System.Version GetUpdateVersion()
		{
			System.Version result = new System.Version(0,0,0,0);
			String configFileName = GetConfigFileName();
			XmlTextReader xmlTextReader = null;

			try
			{
				xmlTextReader = new XmlTextReader(configFileName) ;
				// No DTD and no resolver, so reading the config cannot pull in outside content.
				xmlTextReader.DtdProcessing = DtdProcessing.Prohibit;
				xmlTextReader.XmlResolver = null;

				while ( xmlTextReader.Read() ) 
				{
					if ( ( xmlTextReader.NodeType == XmlNodeType.Element )
					     && ( xmlTextReader.Name == "add" ) 
					     && xmlTextReader.MoveToAttribute("key") )
					{
						// The key match ignores case, and the first matching add element wins.
						if (( 0 == String.Compare(xmlTextReader.Value,"version",true) )
						    && xmlTextReader.MoveToAttribute("value") )
						{
							result = new System.Version(xmlTextReader.Value);
							break;
						}
					}
				}
			}
			catch (Exception e)
			{
				logger.Error(e);
			}
			finally
			{
				if (xmlTextReader != null)
				{
					xmlTextReader.Close();
				}
			}

			return result;
		}

		/// <summary>
		/// Private helper function that initializes the readerMap variable if not already done
		/// and looks for the BinaryReader object associated to the given filename.
		/// </summary>
		/// <param name="fileName">path of the file to read</param>
		/// <returns>a BinaryReader ready to read the given file</returns>
		private BinaryReader GetBinaryReader(string fileName)
		{
			BinaryReader result;
			lock (readerMapLock)
			{
				if (readerMap == null)
				{
					readerMap = new Hashtable();
				}

				if (readerMap.ContainsKey(fileName))
				{
					result = readerMap[fileName] as BinaryReader;
				}
				else
				{
					// The reader stays open between calls until CleanUp; entries are keyed by the
					// exact string given, so two spellings of one path get separate handles.
					result = new BinaryReader(File.OpenRead(fileName));
					readerMap.Add(fileName, result);
				}
			}
			return result;
		}

		#region INoTouchDeployment Members

		void INoTouchDeployment.CleanUp()
		{
			lock (readerMapLock)
			{
				if (readerMap == null)
				{
					return;
				}
				foreach (BinaryReader reader in readerMap.Values)
				{
					// Also close the BinaryReader's underlying Stream
					reader.BaseStream.Close();
					reader.Close();
				}
				readerMap.Clear();
				// Nulling the map lets the next GetBinaryReader start a fresh one.
				readerMap = null;
			}
		}

		byte[] INoTouchDeployment.GetFileData(string fileName, int index, int count)
		{
			// Stays null for a rejected path as well as for any failure.
			byte[] buffer = null;
			try
			{
				// We should only send files from the Update directory
				if (File.Exists(fileName) && PathHelper.VerifyFilePathExistsUnderRoot(fileName, UpdateDirectory))
				{
					// Seek and Read share the cached reader's position, so both stay under this
					// lock; GetBinaryReader takes the same lock again, which Monitor allows on the
					// same thread.
					lock (readerMapLock)
					{
						BinaryReader file = GetBinaryReader(fileName);
						// If the request is too long we return less bytes
						if (index+count > file.BaseStream.Length)
						{
							// Clips the read to the end of the file, e.g. length 1000, index 900,
							// count 200 gives count 100.
							count = (int)file.BaseStream.Length - index;
						}
						buffer = new byte[count];
						file.BaseStream .Seek(index,SeekOrigin.Begin);
						file.Read(buffer,0,count);
					}
				}
				else
				{
					logger.ErrorFormat("Security Warning: Client tried to retrieve a file ('{0}') that is not located in the update directory!", fileName);
				}
			}
			catch (Exception e)
			{
				logger.Error(e);
				buffer = null;
			}
			return buffer;
		}

		/// <summary>
		/// Private helper function that recursively goes through a directory and adds the found files to an ArrayList.
		/// </summary>
		/// <param name="startDirectory">Path to the directory to recursively read.</param>
		/// <param name="updateFiles">ArrayList that needs to be filled with the found FileInfos</param>
		private void ReadUpdateDirectroyRecursive(string startDirectory, ref ArrayList updateFiles)
		{
			try
			{
				DirectoryInfo directory = new DirectoryInfo(startDirectory) ;
				// Loop through the newly estabilished directory and call the same function recursively
				// While encountering files - add them to the updated list.
				foreach(FileInfo foundFile in directory.GetFiles()) 
				{
					updateFiles.Add(foundFile);
				}

				foreach(string subDirectory in Directory.GetDirectories(startDirectory)) 
				{
					// A failing subdirectory is logged and skipped; files already gathered are
					// kept.
					ReadUpdateDirectroyRecursive(subDirectory, ref updateFiles);
				}
			}
			catch (Exception e)
			{
				logger.Error(e);
			}
		}

		System.IO.FileInfo[] INoTouchDeployment.Files
		{
			get
			{
				ArrayList updateFiles = new ArrayList();

				ReadUpdateDirectroyRecursive(UpdateDirectory, ref updateFiles);

				return (updateFiles.ToArray(typeof(System.IO.FileInfo)) as System.IO.FileInfo[]);
			}
		}
		#endregion

		/// <summary>
		/// This method keeps the remoting service alive forever
		/// </summary>
		/// <returns></returns>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		public static INoTouchDeployment Instance
		{
			get
			{
				return instance;
			}
		}
	}
}
