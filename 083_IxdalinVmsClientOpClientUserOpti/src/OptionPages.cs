namespace Ixdalin.Vms.Client.OpClient.UserOptions.Ui.Imp.Options
{
    // The option pages the factories make. What each page shows and sets is in no file, and nothing asks a page for
    // anything (IOption has no members): each is the page of its name, with no settings.

    /// <summary>Alarm and event options page.</summary>
    internal class AlarmAndEventOptions : IOption
    {
    }

    /// <summary>Extended diagnostics display option page.</summary>
    internal class DisplayExtendedDiagnosticsOption : IOption
    {
    }

    /// <summary>GPU decoding display options page.</summary>
    internal class DisplayGpuDecodingOptions : IOption
    {
    }

    /// <summary>Option page for IP addresses in printed and saved images.</summary>
    internal class DisplayIpAddressesInPrintAndSaveOption : IOption
    {
    }

    /// <summary>Map tab options page.</summary>
    internal class MapTabOptions : IOption
    {
    }

    /// <summary>Transcoding options page.</summary>
    internal class TranscodingOptions : IOption
    {
    }
}
