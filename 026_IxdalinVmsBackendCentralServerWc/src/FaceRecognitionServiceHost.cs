/*
 * Hosts the face recognition WCF service implementation through StartAwareServiceHostMgr and
 * supplies the backend services it depends on. The constructor stores each dependency in an
 * internal static property rather than in instance state. The values are therefore shared across
 * the whole type, and constructing a second host overwrites them for everyone. Start, Stop and
 * OnOpening add nothing and only defer to the base manager, which owns the hosting lifecycle.
 */
using System;
using Ixdalin.Vms.Backend.Shared.WebServiceFramework;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Server;
using Ixdalin.Vms.Server.ServerHostPlugins.AlarmService;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Contracts;
using Ixdalin.Vms.Server.Trs.TrsWrapper.Contracts.Services;
using Ixdalin.Vms.Shared.WcfServiceHost;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.FaceRecognitionService
{
  internal class FaceRecognitionServiceHost : StartAwareServiceHostMgr<FaceRecognitionServiceImpl>
  {
    internal static IEventManager EventManager { get; private set; }

    internal static IAlarmProvider AlarmProvider { get; private set; }

    internal static ITrsSubjectManagementService SubjectManagementService { get;  private set; }

    internal static ITrsInitialConfigurationController TrsInitialConfigurationController { get; private set; }

    internal static ISessionChannelRegistry SessionChannelRegistry { get; private set; }

    internal static ITrsSetupController TrsEdgeSetupController { get; private set; }

    public FaceRecognitionServiceHost(
      IEventManager eventManager, 
      IAlarmProvider alarmProvider,
      ITrsSubjectManagementService subjectManagementService,
      ITrsInitialConfigurationController trsInitialConfigurationController,
      ISessionChannelRegistry sessionChannelRegistry,
      ITrsSetupController trsSetupController)
    {
      // Every dependency is required, and a null argument throws ArgumentNullException. Properties
      // assigned before the failing one keep their new values, because their static setters have
      // already run. For example, a null alarmProvider leaves EventManager already replaced.
      EventManager = eventManager ?? throw new ArgumentNullException(nameof(eventManager));
      AlarmProvider = alarmProvider ?? throw new ArgumentNullException(nameof(alarmProvider));
      SubjectManagementService = subjectManagementService ?? throw new ArgumentNullException(nameof(subjectManagementService));
      TrsInitialConfigurationController = trsInitialConfigurationController ?? throw new ArgumentNullException(nameof(trsInitialConfigurationController));
      SessionChannelRegistry = sessionChannelRegistry ?? throw new ArgumentNullException(nameof(sessionChannelRegistry));
      TrsEdgeSetupController = trsSetupController ?? throw new ArgumentNullException(nameof(trsSetupController));
    }

    /// <summary>
    /// A pure pass-through to the base manager with no behavior of its own; the same holds for
    /// OnOpening and Stop below.
    /// </summary>
    public override void Start()
    {
      base.Start();
    }

    protected override void OnOpening(ServiceHostEx serviceHostEx)
    {
      base.OnOpening(serviceHostEx);
    }

    public override void Stop()
    {
      base.Stop();
    }
  }
}
