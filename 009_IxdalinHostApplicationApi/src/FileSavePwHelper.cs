/*
 * Stores and checks per-user password hashes in a local file handled by
 * OfflineAuthenticationDataProvider. Saving reads the current file data, hashes the password with
 * the hash engine, updates the user's entry or adds a new one, and writes everything back through
 * EncryptAndSave. Checking compares a password with a stored hash; when the engine reports an
 * outdated hash, it re-saves the hash so the file is upgraded on a successful match.
 */
using System;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using Ixdalin.HostApplication.Api.OfflineAuthenticationData;
using Ixdalin.Vms.Shared.Cryptography;

namespace Ixdalin.HostApplication.Api
{
	/// <summary>
	/// Helper class for handling the local save of the password
	/// </summary>
	public class FileSavePwHelper
	{
		/// <summary>
		/// Owns the password file: every read goes through its PasswordFileData and every write
		/// through EncryptAndSave.
		/// </summary>
		private readonly OfflineAuthenticationDataProvider dataProvider;
		private readonly IHashEngine hashEngine;

		/// <summary>
		/// The local password file of the client: "&lt;CommonApplicationData&gt;\Ixdalin\VMS\OperatorClient.Passwords.dpk",
		/// beside the client's other per-machine files.
		/// </summary>
		private static string DefaultPasswordFilename
		{
			get
			{
				// CommonApplicationData is machine-wide, so all users of the machine share this
				// file.
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Ixdalin\VMS\OperatorClient.Passwords.dpk");
			}
		}

		/// <summary>
		/// Creates an instance for the client's local password file (<see cref="DefaultPasswordFilename"/>), hashing
		/// with PBKDF2 / SHA-256 and the engine's default counts and sizes.
		/// </summary>
		public FileSavePwHelper()
			: this(DefaultPasswordFilename, HashEngineFactory.Create(new HashParametersInput("PBKDF2", HashAlgorithmName.SHA256)))
		{
		}

		/// <summary>
		/// Creates an instance of this object
		/// </summary>
		/// <param name="fullFilename">The name of the file where the password hash will be placed (will be encrypted)</param>
		/// <param name="hashEngine">The algorithm to use to hash the password</param>
		/// <exception cref="System.IO.IOException">Generic I/O errors.</exception>
		/// <exception cref="UnauthorizedAccessException">Access is denied.</exception>
		public FileSavePwHelper(string fullFilename, IHashEngine hashEngine)
		{
			dataProvider = new OfflineAuthenticationDataProvider(fullFilename);
			this.hashEngine = hashEngine;
		}

		/// <summary>
		/// Saves a new or updates an existing password for the specified user
		/// </summary>
		/// <param name="userGuid">The GUID of the user to save a password for.</param>
		/// <param name="password">The password which have to save</param>
		/// <exception cref="ArgumentNullException"><paramref name="password"/> was null</exception>
		/// <exception cref="InvalidOperationException">Password was no <see cref="string"/> or <see cref="SecureString"/></exception>
		/// <exception cref="System.IO.IOException">Generic I/O errors.</exception>
		/// <exception cref="UnauthorizedAccessException">Access is denied.</exception>
		public void SavePasswordInFile(Guid userGuid, SecureString password)
		{
			// Null means no file data exists yet; the else branch then starts a fresh document.
			XmlPasswordFileData pigeon = dataProvider.PasswordFileData;

			// Hashing happens before any change, so a hashing failure leaves the file untouched.
			string passwordHash = hashEngine.Hash(password);

			XmlAuthenticationData currentUserData;
			if (pigeon != null && pigeon.TryFindAuthenticationData(userGuid, out currentUserData))
			{
				// An existing entry's hash is replaced rather than a second entry being added for
				// the user.
				currentUserData.PasswordHashString = passwordHash;
			}
			else
			{
				if (pigeon == null)
				{
					pigeon = new XmlPasswordFileData();
				}

				var newAuthenciationData = new XmlAuthenticationData
				{
					UserGuid = userGuid,
					PasswordHashString = passwordHash
				};
				pigeon.LoginData.Add(newAuthenciationData);
			}
			// The whole document is rewritten, including other users' entries.
			dataProvider.EncryptAndSave(pigeon);
		}

		/// <summary>
		/// Gets the <see cref="XmlAuthenticationData"/> for the given <paramref name="userGuid"/>
		/// </summary>
		/// <param name="userGuid">The GUID of the user to get the authentication data of.</param>
		/// <returns>the <see cref="XmlAuthenticationData"/> for the given <paramref name="userGuid"/> or null if not found.</returns>
		/// <exception cref="System.Security.Cryptography.CryptographicException">The password file does not contain the right data</exception>
		/// <exception cref="System.IO.IOException">Generic I/O errors.</exception>
		public XmlAuthenticationData GetUserAuthenticationData(Guid userGuid)
		{
			XmlAuthenticationData passwordData;
			XmlPasswordFileData passwordFileData = dataProvider.PasswordFileData;

			// Returns null both when no file data exists and when the user has no entry.
			return passwordFileData == null || !passwordFileData.TryFindAuthenticationData(userGuid, out passwordData)
				? null
				: passwordData;
		}

		/// <summary>
		/// Verify : does the given password(hashed) match the existing one
		/// </summary>
		/// <param name="userAuthenticationData">The current <see cref="XmlAuthenticationData"/> retrieved via <see cref="GetUserAuthenticationData"/>.</param>
		/// <param name="password">The tested password.</param>
		/// <returns><c>true</c> if the passwords match, otherwise <c>false</c>.</returns>
		public bool DoesPasswordMatch(XmlAuthenticationData userAuthenticationData, SecureString password)
		{
			// userAuthenticationData must not be null, or this line throws NullReferenceException;
			// GetUserAuthenticationData, its usual source, can return null.
			PasswordComparisonResult passwordMatch = hashEngine.Compare(password, userAuthenticationData.PasswordHashString);
			if (passwordMatch == PasswordComparisonResult.SameHashButNotUpToDate)
			{
				// Re-hashing with the current engine settings replaces the outdated stored hash,
				// so later checks match without another upgrade; a check can therefore write the
				// file.
				SavePasswordInFile(userAuthenticationData.UserGuid, password);
			}

			// Any result but Different, including an outdated hash, counts as a match.
			return passwordMatch != PasswordComparisonResult.Different;
		}
	}
}
