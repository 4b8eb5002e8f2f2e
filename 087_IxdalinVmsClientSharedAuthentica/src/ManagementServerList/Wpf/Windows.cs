/*
 * Builds the management server dialogs in code instead of markup. DialogLayout makes the shared
 * pieces: command buttons bound by path to the DataContext, a right-aligned button row, text boxes
 * that write back on every keystroke, and fixed-size windows that fit their content.
 * ManagementServerListWindow adds a filter box, a progress bar and a list whose columns it
 * rebuilds whenever its view model, or that view model's custom columns, change. The other three
 * windows are small forms over their own view models.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using R = Ixdalin.Vms.Client.Shared.Authentication.Resources.Resources;

namespace Ixdalin.Vms.Client.Shared.Authentication.ManagementServerList.Wpf
{
    /// <summary>
    /// Layout helpers of the dialogs of the management server list (built in code, bound to their
    /// view model through the DataContext).
    /// </summary>
    internal static class DialogLayout
    {
        /// <summary>
        /// The command binding is a path resolved against the button's inherited DataContext, so
        /// the same helper serves every dialog's view model.
        /// </summary>
        internal static Button Button(string text, string commandPath, bool isDefault = false, bool isCancel = false)
        {
            // IsDefault makes Enter press the button and IsCancel makes Escape press it; in a
            // window shown with ShowDialog, a cancel button also closes the window.
            var button = new Button { Content = text, MinWidth = 80, Margin = new Thickness(4), IsDefault = isDefault, IsCancel = isCancel };
            button.SetBinding(System.Windows.Controls.Primitives.ButtonBase.CommandProperty, commandPath);
            return button;
        }

        internal static StackPanel ButtonRow(params UIElement[] buttons)
        {
            // Right-aligned, so the buttons sit at the window's right edge in the order given.
            var row = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            foreach (var button in buttons)
            {
                row.Children.Add(button);
            }

            return row;
        }

        internal static TextBox BoundTextBox(string path)
        {
            var textBox = new TextBox { Margin = new Thickness(4), MinWidth = 220 };
            // PropertyChanged sends every keystroke to the view model, so the list filter updates
            // while typing instead of when focus leaves the box.
            textBox.SetBinding(TextBox.TextProperty, new Binding(path) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            return textBox;
        }

        internal static void Configure(Window window, string title)
        {
            window.Title = title;
            // The window's size follows its content, and the user cannot resize it.
            window.SizeToContent = SizeToContent.WidthAndHeight;
            window.ResizeMode = ResizeMode.NoResize;
            window.ShowInTaskbar = false;
        }
    }

    /// <summary>
    /// The servers of the enterprise management server; the custom columns follow the view model's
    /// column descriptors.
    /// </summary>
    public class ManagementServerListWindow : Window
    {
        /// <summary>
        /// One GridView is kept for the window's whole life, so BuildColumns can clear and refill
        /// its columns.
        /// </summary>
        private readonly GridView gridView = new GridView();

        public ManagementServerListWindow()
        {
            Title = R.BrowseManagementServersTitle;
            // A fixed starting size; unlike the small dialogs, this window is not set up through
            // Configure and stays resizable.
            Width = 700;
            Height = 450;
            ShowInTaskbar = false;

            var filterRow = new DockPanel { Margin = new Thickness(4) };
            filterRow.Children.Add(new Label { Content = R.FilterLabel });
            // In a DockPanel the last child fills the remaining space, so the text box takes the
            // width the label leaves.
            filterRow.Children.Add(DialogLayout.BoundTextBox(nameof(ManagementServerListViewModel.FilterPattern)));

            var progress = new ProgressBar { IsIndeterminate = true, Height = 12, Margin = new Thickness(4) };
            // The view model's Visibility value drives the bar directly, without a converter.
            progress.SetBinding(VisibilityProperty, nameof(ManagementServerListViewModel.IsInProgress));

            var list = new ListView { View = gridView, Margin = new Thickness(4) };
            // Bound to the filtered view, so only matching servers are listed.
            list.SetBinding(ItemsControl.ItemsSourceProperty, nameof(ManagementServerListViewModel.Servers));
            list.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty,
                new Binding(nameof(ManagementServerListViewModel.SelectedManagementServer)) { Mode = BindingMode.TwoWay });

            var buttons = DialogLayout.ButtonRow(
                DialogLayout.Button(R.ChangeEmsButton, nameof(ManagementServerListViewModel.ChangeEmsCommand)),
                DialogLayout.Button(R.OkButton, nameof(ManagementServerListViewModel.OkCommand), isDefault: true),
                DialogLayout.Button(R.CancelButton, nameof(ManagementServerListViewModel.CancelCommand), isCancel: true));

            var panel = new DockPanel();
            // Dock order matters: the filter row and the progress bar stack at the top in the
            // order added, the buttons go to the bottom, and the list, added last, fills what is
            // left.
            DockPanel.SetDock(filterRow, Dock.Top);
            DockPanel.SetDock(progress, Dock.Top);
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(filterRow);
            panel.Children.Add(progress);
            panel.Children.Add(buttons);
            panel.Children.Add(list);
            Content = panel;

            // Handlers move from the old view model to the new one, so only the current view
            // model's column changes reach this window.
            DataContextChanged += (sender, args) =>
            {
                if (args.OldValue is ManagementServerListViewModel oldViewModel)
                {
                    oldViewModel.CustomFieldDescriptorsChanged -= ViewModelCustomFieldDescriptorsChanged;
                }

                if (args.NewValue is ManagementServerListViewModel newViewModel)
                {
                    newViewModel.CustomFieldDescriptorsChanged += ViewModelCustomFieldDescriptorsChanged;
                }

                // Columns are rebuilt on every DataContext change, including a change to null,
                // which leaves only the three fixed columns.
                BuildColumns();
            };
            // Built once before any DataContext exists, so the fixed columns show at once.
            BuildColumns();
        }

        private void ViewModelCustomFieldDescriptorsChanged(object sender, System.EventArgs e)
        {
            BuildColumns();
        }

        private void BuildColumns()
        {
            // Cleared first, so repeated rebuilds never duplicate columns.
            gridView.Columns.Clear();
            AddColumn(R.ListColumnName, nameof(ManagementServer.ServerDisplayName));
            AddColumn(R.ListColumnAddress, nameof(ManagementServer.PrivateAddress));
            AddColumn(R.ListColumnDescription, nameof(ManagementServer.Description));
            var viewModel = DataContext as ManagementServerListViewModel;
            if (viewModel != null)
            {
                foreach (var column in viewModel.CustomFieldDescriptors)
                {
                    // Custom fields are bound through an index path on the row's server; a column
                    // at Position 2 gets the path "[2]".
                    AddColumn(column.Name, "[" + column.Position + "]");
                }
            }
        }

        private void AddColumn(string header, string path)
        {
            // One-way, since the list only shows values and never edits them.
            gridView.Columns.Add(new GridViewColumn { Header = header, DisplayMemberBinding = new Binding(path) { Mode = BindingMode.OneWay } });
        }
    }

    /// <summary>
    /// The log-on data of the enterprise management server.
    /// </summary>
    public class EmsServerWindow : Window
    {
        public EmsServerWindow()
        {
            DialogLayout.Configure(this, R.EmsServerTitle);
            // PasswordBox.Password cannot be bound, so its value is copied to and from the view
            // model by hand.
            var password = new PasswordBox { Margin = new Thickness(4), MinWidth = 220 };
            password.PasswordChanged += (sender, args) =>
            {
                // Typing before a DataContext is set goes nowhere.
                if (DataContext is EmsServerViewModel viewModel)
                {
                    viewModel.Password = password.Password;
                }
            };
            // A new view model fills the box with its password, and no view model empties the box.
            DataContextChanged += (sender, args) => password.Password = (args.NewValue as EmsServerViewModel)?.Password ?? string.Empty;

            var remember = new CheckBox { Content = R.RememberDataLabel, Margin = new Thickness(4) };
            // IsChecked binds two-way by default, so the check box writes RememberData back.
            remember.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, nameof(EmsServerViewModel.RememberData));

            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(new Label { Content = R.ServerAddressLabel });
            panel.Children.Add(DialogLayout.BoundTextBox(nameof(EmsServerViewModel.ServerAddress)));
            panel.Children.Add(new Label { Content = R.UserNameLabel });
            panel.Children.Add(DialogLayout.BoundTextBox(nameof(EmsServerViewModel.UserName)));
            panel.Children.Add(new Label { Content = R.PasswordLabel });
            panel.Children.Add(password);
            panel.Children.Add(remember);
            panel.Children.Add(DialogLayout.ButtonRow(
                DialogLayout.Button(R.OkButton, nameof(EmsServerViewModel.OkCommand), isDefault: true),
                new Button { Content = R.CancelButton, MinWidth = 80, Margin = new Thickness(4), IsCancel = true }));
            Content = panel;
        }
    }

    /// <summary>
    /// The address of a server entered by hand.
    /// </summary>
    public class NewServerWindow : Window
    {
        public NewServerWindow()
        {
            DialogLayout.Configure(this, R.NewServerTitle);
            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(new Label { Content = R.ServerAddressLabel });
            // Written back on each keystroke, so the view model holds the address as it is typed.
            panel.Children.Add(DialogLayout.BoundTextBox(nameof(NewServerViewModel.ServerAddress)));
            panel.Children.Add(DialogLayout.ButtonRow(
                DialogLayout.Button(R.OkButton, nameof(NewServerViewModel.OkCommand), isDefault: true),
                new Button { Content = R.CancelButton, MinWidth = 80, Margin = new Thickness(4), IsCancel = true }));
            Content = panel;
        }
    }

    /// <summary>
    /// The choice between the private and the public address of a routed server.
    /// </summary>
    public class SelectAddressWindow : Window
    {
        public SelectAddressWindow()
        {
            DialogLayout.Configure(this, R.SelectAddressTitle);
            // Both buttons share the group name, so checking one unchecks the other.
            var privateAddress = new RadioButton { Margin = new Thickness(4), GroupName = "Address" };
            // The addresses themselves serve as the button labels.
            privateAddress.SetBinding(ContentControl.ContentProperty, nameof(SelectAddressViewModel.PrivateAddress));
            // Each button binds its checked state two-way to its own flag, so the view model
            // learns which address the user chose.
            privateAddress.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, nameof(SelectAddressViewModel.IsPrivateAddressSelected));
            var publicAddress = new RadioButton { Margin = new Thickness(4), GroupName = "Address" };
            publicAddress.SetBinding(ContentControl.ContentProperty, nameof(SelectAddressViewModel.PublicAddress));
            publicAddress.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, nameof(SelectAddressViewModel.IsPublicAddressSelected));

            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(privateAddress);
            panel.Children.Add(publicAddress);
            panel.Children.Add(DialogLayout.ButtonRow(
                DialogLayout.Button(R.OkButton, nameof(SelectAddressViewModel.OkCommand), isDefault: true),
                DialogLayout.Button(R.CancelButton, nameof(SelectAddressViewModel.CancelCommand), isCancel: true)));
            Content = panel;
        }
    }
}
