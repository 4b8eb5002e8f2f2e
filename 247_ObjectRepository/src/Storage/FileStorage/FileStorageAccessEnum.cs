namespace ObjectRepository.Storage.FileStorage;

public enum FileStorageAccessEnum
{
	DirectFileAccess,
	ReadOnlyAccess,
	DirectFileAccessUnencrypted
}
