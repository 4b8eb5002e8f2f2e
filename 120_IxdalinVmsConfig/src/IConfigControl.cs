/*
 * The contract for one configuration page: its title, active and inactive bitmaps, and help id. It
 * can add toolbar buttons, enable accept and clear its filter, and it raises events around
 * activation, accept, cancel and filter changes.
 */
using System;
using System.Drawing;
using Ixdalin.Vms.Config.Core;
using Ixdalin.Vms.Filter;

namespace Ixdalin.Vms.Config
{
    public interface IConfigControl
    {
        string Title { get; }
        Bitmap ActiveBitmap { get; }
        Bitmap InactiveBitmap { get; }
        Guid HelpId { get; }
        Tool AddToolbarButton(string caption, Bitmap bmp, EventHandler clickHandler);
        void EnableAcceptButton();
        void ClearFilter();
        event EventHandler Activate;
        event EventHandler DeActivate;
        event EventHandler BeforeAccept;
        event EventHandler AfterAccept;
        event EventHandler Cancel;
        event EventHandler<FilterChangedEventArgs> FilterChanged;
    }
}
