/*
 * Permission checks per owner and member code; BeginSecurityCheck reports temporary read and write
 * grants for a provider.
 */
using ObjectRepository.Types;

namespace ObjectRepository.Storage;

public interface ISecurityProvider
{
	bool HasReadPermit(ObjectId ownerId, TypeCode memberCode);
	bool HasWritePermit(ObjectId ownerId, TypeCode memberCode);
	void BeginSecurityCheck(IElementProvider elementProvider, out bool temporaryGrantReads, out bool temporaryGrantWrites);
}
