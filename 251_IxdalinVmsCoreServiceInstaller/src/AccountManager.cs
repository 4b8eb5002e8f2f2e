/*
 * Creates and removes local Windows user accounts through the WinNT directory provider bound to
 * this machine. CreateAccount adds the user with a generated password, sets the description and a
 * non-expiring password flag, and commits the entry. It then adds the account to the group whose
 * objectSid matches adminsSid, grants logon rights through the LSA policy, and returns the
 * password. RemoveAccount deletes the account if it is present, then deletes matching profile
 * folders by running rmdir through cmd.exe. Every step reports through the shared Logger
 * singleton.
 */
using System;
using System.Diagnostics;
using System.DirectoryServices;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.ComponentModel;

using Ixdalin.Win32;

namespace Ixdalin.Vms.Core.ServiceInstaller
{
	public class AccountManager
	{
		private Logger logger;
		/// <summary>
		/// The computer container whose Children are the machine's local users and groups; every
		/// lookup, add and remove in this class goes through it.
		/// </summary>
		private DirectoryEntry activeDirectory;
		// the S-1-5-32-544 SID is the SID for the well-known local group "Administrators"

		private byte[] adminsSid = new byte[] { 1, 2, 0, 0, 0, 0, 0, 5, 32, 0, 0, 0, 32, 2, 0, 0 };

		public AccountManager ()
		{
			logger = Logger.Instance;
			// The ", Computer" class hint binds the entry to the computer object itself, so
			// Children enumerates local accounts rather than a domain.
			activeDirectory = new DirectoryEntry( "WinNT://" + Environment.MachineName + ", Computer" );
		}

		/// <summary>
		/// Returns the generated password so the caller can hand it on, for example when creating a
		/// service under this account; this class keeps no copy of it.
		/// </summary>
		public string CreateAccount(string user, string description)
		{
			// Add only stages the entry; the account does not exist on the machine until
			// CommitChanges below.
			DirectoryEntry newUser = this.activeDirectory.Children.Add(user,"user");
			string password = CreateNewPassword();
			newUser.Invoke("SetPassword", new object[] {password});
			newUser.Invoke("Put", new object[] {"Description", description});
			// UF_DONT_EXPIRE_PASSWD = 0x10000
			int flags = 0x10000;
			// Put writes the whole UserFlags value, so the new account ends up with exactly this
			// one flag set.
			newUser.Invoke("Put", new object[] { "UserFlags", flags });
			// The account must exist before the group can take it as a member and before
			// LookupAccountName in SetAccountAsServiceAccount can resolve its name.
			newUser.CommitChanges();

			// add User to Loval Administrator Group
			DirectoryEntry grpAdmins = GetAdministratorGroup();
			// When no group matches, the account is still created and its password returned, just
			// without group membership.
			if (grpAdmins != null)
			{
				grpAdmins.Invoke("Add", new object[] { newUser.Path.ToString() });
			} 
			else 
			{
				logger.Info("Could not find administrator group.");
			}
			// Failures inside are only logged, so CreateAccount still reports success if the logon
			// rights could not be granted.
			SetAccountAsServiceAccount(newUser.Name);
			logger.Info(string.Format("Account {0} successfully created", user));
			return password;
		}

		/// <summary>
		/// Deletes the account and any profile folders named after the user (optionally with a dot suffix);
		/// missing accounts are ignored.
		/// </summary>
		public void RemoveAccount(string user)
		{
			try
			{
				DirectoryEntry myUser = this.activeDirectory.Children.Find(user);
				if (myUser != null)
				{
					this.activeDirectory.Children.Remove(myUser);
					logger.Info(string.Format("Account {0} removed", user));
				}
			}
			catch (System.Runtime.InteropServices.COMException)
			{
				// obviously user does not exist, no need to delete. ignore
			}
			try 
			{
				// Two levels above the desktop folder: for a desktop at C:\Users\me\Desktop,
				// GetParent gives C:\Users\me and .Parent gives C:\Users, the folder that holds
				// the profiles.
				DirectoryInfo templateDir = Directory.GetParent(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory)).Parent;
				// The pattern is a prefix match; only folders named exactly as the user name or
				// the user name followed by a dot suffix are removed.
				DirectoryInfo[] dirs = templateDir.GetDirectories(user + "*");
				foreach (DirectoryInfo info in dirs)
				{
					// For user "svc" this keeps "svc" and "svc.MACHINE" but skips "svcadmin",
					// which the wildcard also matched.
					if (!info.Name.Equals(user, StringComparison.OrdinalIgnoreCase) && !info.Name.StartsWith(user + ".", StringComparison.OrdinalIgnoreCase))
						continue;
					ProcessStartInfo startInfo = new ProcessStartInfo("cmd.exe");
					// /S removes the whole tree and /Q suppresses the confirmation prompt, so the
					// command cannot block waiting for input.
					startInfo.Arguments = string.Format("/c rmdir \"{0}\" /S /Q", info.FullName);
					Process proc = Process.Start(startInfo);
					// wait for the process to finish
					proc.WaitForExit(100000);
					// Logged after the wait whatever rmdir's exit code was, and even if the 100000
					// ms (100 s) limit ran out first.
					logger.Info("Removed folder " + info.FullName);
				}
			}
			catch (Exception e) 
			{
				// Any exception stops the remaining folder deletions; the account removal above
				// stays in effect.
				logger.Warn("Exception while deleting old directories: " + e.Message);
			}

		}

		/// <summary>
		/// Walks every child of the computer entry and returns the first group whose objectSid
		/// equals adminsSid byte for byte over the length of the group's SID; returns null when no
		/// group matches.
		/// </summary>
		private DirectoryEntry GetAdministratorGroup()
		{
			foreach(DirectoryEntry entry in activeDirectory.Children)
			{
				if(entry.SchemaClassName.ToLower()=="group")
				{
					bool foundMatch = true;
					// objectSid is a binary property, so its first value is the raw SID byte
					// array.
					byte[] actual = (byte[])entry.Properties["objectSid"][0];
					for(int i=0;i<actual.Length;i++) 
					{
						if (actual[i] != adminsSid[i]) 
						{
							foundMatch = false;
							break;
						}
					}
					if(foundMatch) 
					{
						return entry;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The password is a GUID's default string form, 36 characters: 32 hex digits and four
		/// hyphens. The Random only decides how many extra GUIDs (2 to 999) are generated and
		/// discarded first.
		/// </summary>
		private static string CreateNewPassword()
		{
			// Ticks modulo 100000000 keeps the seed below int.MaxValue, so Convert.ToInt32 cannot
			// overflow.
			Random rand = new Random(Convert.ToInt32(DateTime.Now.Ticks % 100000000));
			int n = rand.Next(2, 1000);
			Guid newGuid = Guid.NewGuid();
			for (int i = 0; i < n; i++)
			{
				newGuid = Guid.NewGuid();
			}
			return newGuid.ToString ();
		}

		/// <summary>
		/// Resolves the account's SID with LookupAccountName and grants it SeServiceLogonRight and
		/// SeDenyInteractiveLogonRight through the local LSA policy. LSA failures are logged and
		/// the method returns without throwing, while the finally block closes the policy handle on
		/// every path.
		/// </summary>
		private void SetAccountAsServiceAccount(string accountName)
		{
			IntPtr lsaHandle = IntPtr.Zero;
			try 
			{
				IntPtr sid = IntPtr.Zero;
				int sidSize = 0;
				StringBuilder domainName = new StringBuilder();
				int nameSize = 0;
				int accountType = 0;
				// first call of the function only to get the buffer sizes
				AdvApi.LookupAccountName(string.Empty, accountName, sid, ref sidSize, domainName, ref nameSize, ref accountType);
				// nameSize now holds the domain name length reported by the first call, which
				// becomes the builder's capacity for the second call.
				domainName = new StringBuilder(nameSize);
				// allocate buffers
				sid = Marshal.AllocHGlobal(sidSize);
				int retVal = AdvApi.LookupAccountName(string.Empty, accountName, sid, ref sidSize, domainName, ref nameSize, ref accountType);

				// An empty system name makes LsaOpenPolicy open the policy of the local machine.
				LSA_UNICODE_STRING systemName = new LSA_UNICODE_STRING();
				LSA_OBJECT_ATTRIBUTES ObjectAttributes = new LSA_OBJECT_ATTRIBUTES();

				uint POLICY_ALL_ACCESS = 0x00001FFF;
				uint ret = AdvApi.LsaOpenPolicy(ref systemName, ref ObjectAttributes, POLICY_ALL_ACCESS, out lsaHandle);
				// LSA functions return NTSTATUS values; after conversion to a Win32 code, 0 means
				// success.
				uint winErrorCode = AdvApi.LsaNtStatusToWinError(ret);
				if (winErrorCode != 0)
				{
					logger.Error("LsaOpenPolicy failed: " + winErrorCode);
					return;
				}

				LSA_UNICODE_STRING[] privileges = new LSA_UNICODE_STRING[2];
				privileges[0] = new LSA_UNICODE_STRING("SeServiceLogonRight");
				privileges[1] = new LSA_UNICODE_STRING("SeDenyInteractiveLogonRight");
				// The count passed here must match the number of entries in the privileges array.
				ret = AdvApi.LsaAddAccountRights(lsaHandle, sid, privileges, 2);
				winErrorCode = AdvApi.LsaNtStatusToWinError(ret);
				if (winErrorCode != 0)
				{
					logger.Error("LsaAddAccountRights failed: " + winErrorCode);
					return;
				}
				logger.Info(string.Format("Account {0} successfully set as ServiceAccount", accountName));
			}
			finally 
			{
				if (lsaHandle != IntPtr.Zero)
				{
					AdvApi.LsaClose(lsaHandle);
				}
			}
		}

		/// <summary>
		/// Logs every property and value of the named local group, and for objectSid also writes
		/// each SID byte on its own log line.
		/// </summary>
		private void ShowGroupProperties(string groupName)
		{
			DirectoryEntry target = activeDirectory.Children.Find(groupName, "group");
			if (target != null)
			{
				logger.Info("Properties for group " + target.Name);
				foreach (string s in target.Properties.PropertyNames)
				{
					PropertyValueCollection col = target.Properties[s];
					logger.Info("  Properties for " + s);
					for (int i = 0; i < col.Count; i++)
					{
						logger.Info("    " + col[i].ToString());
					}
					if (s == "objectSid")
					{
						byte[] buf = (byte[])col[0];
						for (int i = 0; i < buf.Length; i++)
						{
							logger.Info(buf[i].ToString() + " ");
						}
						logger.Info("");
					}
				}
			}

		}
	}
}
