/*
 * Defines commands as a name plus a parameterless Execute; the abstract base takes its name from
 * the runtime class.
 */
namespace Ixdalin.HostApplication.Api
{
	/// <summary>
	/// simple interface for commands
	/// </summary>
	public interface ICommand
	{
		/// <summary>
		/// The name of the command
		/// </summary>
		string Name { get; }

		/// <summary>
		/// executes the command
		/// </summary>
		void Execute();
	}

	/// <summary>
	/// base class for all commands
	/// </summary>
	public abstract class Command : ICommand
	{
		/// <summary>
		/// provides the default name of the command class
		/// </summary>
		public virtual string Name
		{
			// Uses the concrete subclass name, so two instances of one class collide when both are
			// registered.
			get { return GetType().Name; }
		}

		/// <summary>
		/// executes the command
		/// </summary>
		public abstract void Execute();
	}
}
