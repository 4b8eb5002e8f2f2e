using System;
using System.Windows.Input;
using Ixdalin.HostApplication.Api;
using ICommand = System.Windows.Input.ICommand;

namespace Ixdalin.Vms.Client.OpClient.Playback.PlaybackTools
{
  /// <summary>
  /// Tool that runs a command; it is enabled while the command can execute.
  /// </summary>
  internal abstract class PlaybackCommandTool : Tool
  {
    private readonly ICommand command;

    protected PlaybackCommandTool(ICommand command)
    {
      this.command = command;
      command.CanExecuteChanged += (sender, args) => OnChanged();
    }

    public override bool IsEnabled => command.CanExecute(null);

    public override void Execute()
    {
      if (command.CanExecute(null))
      {
        command.Execute(null);
      }
    }
  }
}
