/*
 * Holds a commit's success flag and error message, both fixed at construction.
 */
namespace Ixdalin.Vms.Client.ConfigClient.Scan.RepositoryAdapter
{
	internal class CommitResult
	{
		public bool Success { get; private set; }
		public string ErrorMessage { get; private set; }

		public CommitResult(bool success, string errorMessage)
		{
			Success = success;
			ErrorMessage = errorMessage;
		}
	}
}
