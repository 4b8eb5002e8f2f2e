/*
 * Cluster layout: 2 clusters of 16384 bytes span 32768 bytes.
 */
namespace ObjectRepository.Storage.FileStorage;

public static class Constants
{
	public const int ClusterSize = 16384;

	public const int NumberOfUnencryptedClusters = 2;
}
