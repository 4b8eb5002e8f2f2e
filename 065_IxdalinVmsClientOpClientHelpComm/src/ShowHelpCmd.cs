namespace Ixdalin.Vms.Client.OpClient.HelpCommand
{
  using System;

  using Ixdalin.HostApplication.Api;
  using Ixdalin.HostApplication.GuiHost;
  using Ixdalin.Infrastructure.ArgumentGuard;
  using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService;
  using Ixdalin.Vms.Client.OpClient.Infrastructure.UIStatemachine;
  using Ixdalin.Vms.Core.HelpSystem;

  using global::ObjectRepository;
  using global::ObjectRepository.Packages;

  /// <summary>
  /// Shows the contextual help.
  /// </summary>
  internal class ShowHelpCmd : ICommand
  {
    /// <summary>
    /// Read once at construction, so a configuration change takes effect only for a newly created
    /// command.
    /// </summary>
    private readonly bool isPowerViewerConfiguration;

    /// <summary>
    /// Initializes a new instance of the <see cref="ShowHelpCmd"/> class.
    /// </summary>
    public ShowHelpCmd(IObjectBroker objectBroker)
    {
      ArgumentGuard.VerifyNullObject(objectBroker, "objectBroker");

      isPowerViewerConfiguration = PowerViewerInformationProvider.IsPowerViewerConfiguration(objectBroker);
    }

    /// <summary>
    /// Gets the name.
    /// </summary>
    /// <value>The name.</value>
    public string Name => "ShowHelp";

    /// <summary>
    /// Gets the display name.
    /// </summary>
    /// <value>The display name.</value>
    public string DisplayName => Resources.ShowHelp;

    /// <summary>
    /// Executes this command.
    /// </summary>
    public void Execute()
    {
      Guid dockingManagerId;

      // The tracking cameo space is checked first, so it wins even while the UI state machine
      // reports online viewing.
      if (CameoService.SelectedCameoSpace is ITrackingCameoSpace)
      {
        // The help topic is chosen by docking manager ID; the three IDs must match the topics
        // known to the help service.
        dockingManagerId = new Guid("{ED8E5E6C-579B-4AE7-A405-06B982B47CCB}");
      }
      else if (UIStatemachine.Instance.State == UIState.OnlineViewing)
      {
        dockingManagerId = new Guid("{E8C64564-0418-4241-9D99-6CAC588F905F}");
      }
      else
      {
        dockingManagerId = new Guid("{E6F056D7-6EE6-494e-AAAA-B945F49F3A91}");
      }

      // Power viewer installations get the reduced viewer help; all others get the full help.
      if (isPowerViewerConfiguration)
      {
        Service.ShowViewerHelp(GuiHost.Application.MainForm, dockingManagerId);
      }
      else
      {
        Service.ShowHelp(GuiHost.Application.MainForm, dockingManagerId);
      }
    }
  }
}
