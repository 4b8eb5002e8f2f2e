using ObjectRepository;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;

namespace Ixdalin.Vms.Internal
{
	/// <summary>
	/// Provides an object broker backed by a file storage.
	/// </summary>
	public class ObjectRepositoryAccessMock
	{
		#region Public Properties

		/// <summary>
		/// Gets the instance of the current ObjectBroker.
		/// </summary>
		public static ObjectBroker Current
		{
			// Created lazily on first access with a transaction already begun; not guarded against
			// concurrent first calls.
			get
			{
				if (current == null)
				{
					var sm = new StorageManager(new FileStorage());
					// Opens the file storage with an empty path.
					sm.Open(string.Empty);			
					current = new ObjectBroker(sm);
					current.Transaction.Begin();
				}
				return current;
			}
		}

		#endregion //Public Properties

		#region Private Fields

		private static ObjectBroker current;

		#endregion //Private Fields
	}
}
