using ObjectRepository.Elements;
using ObjectRepository.Types;

namespace ObjectRepository
{
	/// <summary>
	/// Interface that is used internally to query data about object bindings.
	/// </summary>
	public interface IBindingQuery
	{
		/// <summary>
		/// Returns the element that owns a specifies set.
		/// </summary>
		/// <param name="ownerId">The unique identifier.</param>
		/// <returns>The element or null, if the element cannot be resolved from the current binding.</returns>
		IElement GetOwnerElement(ObjectId ownerId);

		/// <summary>
		/// Gets the element set for a specified owner and member code.
		/// </summary>
		/// <param name="ownerId">The unique identifier of the owner.</param>
		/// <param name="typeCode">The member's code.</param>
		/// <returns>The element set or null, if the set cannot be resolved in the current binding.</returns>
		IElementSet GetMemberSet(ObjectId ownerId, TypeCode typeCode);
	}
}
