namespace Ixdalin.HostApplication.Api.Commands
{
    /// <summary>How a command run ended.</summary>
    public enum CommandExecutionResult
    {
        Undefined,
        Success,
        Canceled,
        Failed,
    }

    /// <summary>What a command run gives back.</summary>
    public interface IContextCommandResult
    {
        CommandExecutionResult ExecutionResult { get; }
    }

    /// <summary>A command run on an object given to it (its context).</summary>
    public interface IContextCommand
    {
        string Name { get; }

        IContextCommandResult Execute(object context);
    }

    /// <summary>The result of a command run.</summary>
    public class CommandResult : IContextCommandResult
    {
        public CommandResult(CommandExecutionResult executionResult)
        {
            ExecutionResult = executionResult;
        }

        public CommandExecutionResult ExecutionResult { get; }
    }
}
