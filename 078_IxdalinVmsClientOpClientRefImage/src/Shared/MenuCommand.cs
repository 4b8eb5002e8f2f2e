/*
 * Adapts a command with a typed context to the host's ICommand. The context and name are fixed at
 * construction, and the explicit ICommand members send the host's parameterless Execute to the
 * subclass's Execute along with that stored context.
 */
using Ixdalin.HostApplication.Api;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Shared
{
    internal abstract class MenuCommand<ExecutionContext> : ICommand
    {
        private ExecutionContext context;

        private readonly string cmdName;

        protected MenuCommand(ExecutionContext context, string cmdName)
        {
            this.context = context;
            this.cmdName = cmdName;
        }

        protected abstract void Execute(ExecutionContext context);

        void ICommand.Execute()
        {
            Execute(this.Context);
        }

        string ICommand.Name { get { return this.Name; } }

        protected ExecutionContext Context { get { return this.context; } }

        protected string Name { get { return this.cmdName; } }
    }
}
