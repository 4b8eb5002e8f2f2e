/*
 * Transaction contract exposing only whether writes are allowed.
 */
namespace ObjectRepository;

public interface ITransaction
{
	bool IsWriteable { get; }
}
