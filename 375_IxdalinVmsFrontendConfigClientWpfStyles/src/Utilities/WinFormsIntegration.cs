using System;
using System.Windows;
using System.Windows.Interop;

namespace Ixdalin.Vms.Frontend.ConfigClient.Wpf.Styles.Utilities
{
    /// <summary>
    /// Shows the config client's WPF dialogs over its WinForms main window: the window holds the view model as its
    /// content and data context, and is owned by the given WinForms handle, so it stays modal over it.
    /// </summary>
    public static class WinFormsIntegration
    {
        public static DialogWindow CreateWindow(object viewModel, IntPtr ownerHandle)
        {
            var window = new DialogWindow
            {
                Content = viewModel,
                DataContext = viewModel,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowInTaskbar = false
            };
            new WindowInteropHelper(window).Owner = ownerHandle;
            return window;
        }
    }

    /// <summary>A dialog window whose minimize button can be switched off.</summary>
    public class DialogWindow : Window
    {
        public bool IsMinimizeEnabled
        {
            get { return ResizeMode != ResizeMode.NoResize; }
            set
            {
                // WPF offers minimize without resize only as CanMinimize; without minimize the window can't resize either.
                if (!value)
                {
                    ResizeMode = ResizeMode.NoResize;
                }
            }
        }
    }
}
