/*
 * Keeps commands in a hashtable keyed by their Name, registers them one at a time or in bulk
 * through the internal setters, runs one by name, and enumerates the stored commands rather than
 * key/value pairs. Lookup returns null for unknown or null names, so Execute does nothing for
 * them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace Ixdalin.HostApplication.Api
{
	/// <summary>
	/// class for the command management
	/// </summary>
	public sealed class CommandMgr : ICommandMgr, IEnumerable
	{
		private Hashtable cmdHashtable = new Hashtable();

		/// <summary>
		/// Registers a given command 
		/// </summary>
		public void RegisterCommand(ICommand cmd)
		{
			// Hashtable.Add throws ArgumentException when a command with the same name is already
			// registered, and ArgumentNullException when Name is null.
			this.cmdHashtable.Add(cmd.Name, cmd);
		}

		#region Debug

		/// <summary>
		/// The Conditional attribute drops calls to this method in builds without DEBUG, so
		/// CommandsForDebug then registers nothing.
		/// </summary>
		[Conditional("DEBUG")]
		private void RegisterDebugCommand(ICommand cmd)
		{
			this.cmdHashtable.Add(cmd.Name, cmd);
		}
		#endregion Debug

		internal IEnumerable<ICommand> Commands
		{
			set
			{
				foreach(ICommand itcmd in value)
				{
					RegisterCommand(itcmd);
				}
			}
		}

		internal IEnumerable<ICommand> CommandsForDebug
		{
			set
			{
				foreach(ICommand itcmd in value)
				{
					RegisterDebugCommand(itcmd);
				}
			}
		}

		/// <summary>
		/// DeRegisters the given command
		/// </summary>
		public void DeRegisterCommand(ICommand cmd)
		{
			// Removes by name, so whatever command holds that name is removed, not necessarily
			// this instance; unknown names are ignored.
			this.cmdHashtable.Remove(cmd.Name);
		}

		/// <summary>
		/// The command which have to be execute
		/// </summary>
		public void Execute(string command_name)
		{
			ICommand cmd = this[command_name];
			if (cmd != null)
			{
				cmd.Execute();
			}
		}

		/// <summary>
		/// Get the command by the given name
		/// </summary>
		public ICommand this[string name]
		{
			get
			{
				if (name == null)
				{
					return null;
				}
				return (this.cmdHashtable[name] as ICommand);
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new CommandEnumerator(this.cmdHashtable.GetEnumerator());
		}

		#region CommandEnumerator
		private class CommandEnumerator : IEnumerator
		{
			private IEnumerator enumerator;

			public CommandEnumerator(IEnumerator hashtable_enumerator)
			{
				this.enumerator = hashtable_enumerator;
			}

			public void Reset()
			{
				this.enumerator.Reset();
			}

			public object Current
			{
				get
				{
					// Each hashtable entry is a DictionaryEntry, and its Value is the registered
					// ICommand.
					DictionaryEntry item = (DictionaryEntry) this.enumerator.Current;
					return item.Value;
				}
			}

			public bool MoveNext()
			{
				return this.enumerator.MoveNext();
			}
		}
		#endregion
	}
}
