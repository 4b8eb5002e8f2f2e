using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Verification;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command.Environment
{
	/// <summary>
	/// A logical AND over a list of predicates, evaluated in the given order. The list is verified
	/// against null or empty at construction.
	/// </summary>
	internal class CompoundPredicate<T> : IPredicate<T>
	{
		#region Fields

		private IPredicate<T>[] predicates;

		#endregion

		#region Constructor

		public CompoundPredicate(params IPredicate<T>[] predicates)
		{
			ArgumentGuard.VerifyNullOrEmptyEnumerable(predicates, nameof(predicates));
			this.predicates = predicates;
		}

		#endregion

		#region Implementation of IPredicate

		bool IPredicate<T>.Evaluate(T context)
		{
			foreach (var predicate in predicates)
			{
				// Evaluation stops at the first false result. For example, with three predicates
				// where the second fails, the third is never called.
				if (!predicate.Evaluate(context))
				{
					return false;
				}
			}
			return true;
		}

		#endregion
	}
}
