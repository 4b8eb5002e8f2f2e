namespace ObjectRepository.Storage.FileStorage;

public enum FileStorageAccessEnum
{
	DirectFileAccess,
	ReadOnlyAccess,
	DirectFileAccessUnencrypted,
	// Read and write access that leaves the file open to other readers and writers.
	Shared,
	// Read-only access under the name the migration uses.
	Read = ReadOnlyAccess
}
