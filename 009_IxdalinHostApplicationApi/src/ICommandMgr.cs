namespace Ixdalin.HostApplication.Api
{
	/// <summary>
	/// Registers named commands and runs them by name.
	/// </summary>
	public interface ICommandMgr
	{
		/// <summary>Registers a command under its name.</summary>
		void RegisterCommand(ICommand cmd);

		/// <summary>Runs the command with the given name, if one is registered.</summary>
		void Execute(string command_name);

		/// <summary>Gets the command with the given name, or null.</summary>
		ICommand this[string name] { get; }
	}
}
