/*
 * Shared empty enumerator: MoveNext always returns false and Current is null, and the private
 * constructor makes Instance the only one.
 */
using System.Collections;

namespace ObjectRepository
{
	internal class NullEnumerator: IEnumerator
	{
		internal static NullEnumerator Instance = new NullEnumerator();

		private NullEnumerator()
		{}

		#region IEnumerator Members

		public void Reset()
		{}

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return false;
		}

		#endregion
	}
}
