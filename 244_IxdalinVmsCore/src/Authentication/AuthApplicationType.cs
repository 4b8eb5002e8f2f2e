namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// Kind of application that opens an authenticated session at the server (remoting side; the WCF side converts it to the service contract's type).
    /// </summary>
    public enum AuthApplicationType
    {
        Unknown = 0,
        None,
        OperatorClient,
        ManagementClient,
        InternalService,
        ConfigService,
        OperatorClientLocalStorageService,
        MobileDesktop,
        MkhsSnapshotService,
        Unlocking,
        HelperApplication,
        HostApplication,
        ControlClient,
        ConfigClient,
        ConfigWizard,
        SDK,
        D4,
        NvrOperatorClient,
        WorkstationAppClient,
        KbConverterClient,
        EssClient,
        MobileClient,
        ViewerClient,
        VrmClient,
        Keyboard,
        Construction,
        Standard,
        Operator,
        OperatorGartevo,
        Configuration,
        Persistency,
        AlarmSource,
        VideoSource,
        Dvr,
        Fso,
        MapSource,
        Export,
    }
}
