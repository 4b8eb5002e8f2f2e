namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService
{
    using System;

    /// <summary>The places of the panes of a space: a pane's zero-based index, and a notice when they change.</summary>
    public interface ICameoIndex
    {
        int GetIndex(ICameo cameo);

        event EventHandler IndexChanged;
    }
}
