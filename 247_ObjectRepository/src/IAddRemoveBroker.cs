namespace ObjectRepository
{
	/// <summary>
	/// Interface for adding and removing objects.
	/// </summary>
	public interface IAddRemoveBroker
	{
		/// <summary>
		/// Adds an object.
		/// </summary>
		/// <param name="dataObject">The object</param>
		/// <returns>The object</returns>
		object Add(object dataObject);

		/// <summary>
		/// Removes an object.
		/// </summary>
		/// <param name="o">The object</param>
		void Remove(object o);
	}
}
