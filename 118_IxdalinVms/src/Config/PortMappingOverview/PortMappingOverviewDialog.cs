/*
 * Shows the view model's entries in a grid bound through a BindingSource and passes button actions
 * to the view model. Add copies the first selected row, Remove passes on the selected rows the
 * view model allows removing, and Apply writes the changes and refreshes the unmapped-address
 * text. OK first asks the view model for duplicate entries and closes only when there are none;
 * Cancel closes without any check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ixdalin.Vms.Filter;

namespace Ixdalin.Vms.Config.PortMappingOverview
{
    /// <summary>
    /// The port mapping overview dialog: a grid of the view model's rows (private address and port, protocol, public
    /// port, fixed), Add (a copy of the selected row), Remove (manual rows only) and Apply; OK is refused while two
    /// rows map the same private address and port. Written from its caller, the remote access command.
    /// </summary>
    internal class PortMappingOverviewDialog : Form
    {
        private readonly IPortMappingOverviewViewModel viewModel;
        private readonly IFilterFactory filterFactory;
        private readonly IList<string> filterTextBoxRecentList;
        private readonly DataGridView grid = new DataGridView();
        private readonly Label unmappedLabel = new Label();

        public PortMappingOverviewDialog(IPortMappingOverviewViewModel viewModel, IFilterFactory filterFactory, IList<string> filterTextBoxRecentList)
        {
            this.viewModel = viewModel;
            this.filterFactory = filterFactory;
            this.filterTextBoxRecentList = filterTextBoxRecentList;

            Name = nameof(PortMappingOverviewDialog);
            Text = Resources.Resources.ColumnHeaderPublicPort;
            grid.Name = "entriesGrid";
            Width = 820;
            Height = 480;
            grid.Dock = DockStyle.Fill;
            // Columns are declared by hand with DataPropertyName, so only the listed properties
            // show, in this order.
            grid.AutoGenerateColumns = false;
            // Rows are added and removed only through the view model's Add and Remove, never by
            // the grid itself.
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            AddColumn(nameof(IPortMappingEntryViewModel.DisplayName), Resources.Resources.ColumnHeaderDisplayName, false);
            AddColumn(nameof(IPortMappingEntryViewModel.DeviceTypeDisplayName), Resources.Resources.ColumnHeaderEntryType, true);
            AddColumn(nameof(IPortMappingEntryViewModel.PrivateAddress), Resources.Resources.ColumnHeaderPrivateAddress, false);
            AddColumn(nameof(IPortMappingEntryViewModel.PrivatePort), Resources.Resources.ColumnHeaderPrivatePort, false);
            AddColumn(nameof(IPortMappingEntryViewModel.Protocol), Resources.Resources.ColumnHeaderProtocol, true);
            AddColumn(nameof(IPortMappingEntryViewModel.PublicPort), Resources.Resources.ColumnHeaderPublicPort, false);
            grid.Columns.Add(new DataGridViewCheckBoxColumn { DataPropertyName = nameof(IPortMappingEntryViewModel.PublicPortFixed), HeaderText = Resources.Resources.ColumnHeaderPublicPortFixed });
            var entries = new BindingSource { DataSource = viewModel.Entries };
            // The rows are an observable collection, which a binding source does not follow by itself.
            viewModel.Entries.CollectionChanged += (sender, e) => entries.ResetBindings(false);
            grid.DataSource = entries;

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var cancelButton = new Button { Name = "cancelButton", Text = "Cancel", DialogResult = DialogResult.Cancel };
            var okButton = new Button { Name = "okButton", Text = "OK" };
            var applyButton = new Button { Name = "applyButton", Text = "Apply" };
            // These buttons show only an image, with no text, at a width of 32 pixels.
            var removeButton = new Button { Name = "removeButton", Image = Resources.Resources.Delete_24, Width = 32 };
            var addButton = new Button { Name = "addButton", Image = Resources.Resources.Copy_24, Width = 32 };
            okButton.Click += OnOkClick;
            // The unmapped count is read only here and at construction, so edits show in the label
            // only after Apply.
            applyButton.Click += (sender, e) => { viewModel.ApplyChangesAndUpdate(); UpdateUnmappedLabel(); };
            // ToList copies the selection before removal. Removing entries resets the bindings,
            // which changes the selected rows while a lazy query would still be reading them.
            removeButton.Click += (sender, e) => viewModel.RemoveEntries(SelectedEntries().Where(viewModel.CanRemoveEntry).ToList());
            // With nothing selected, FirstOrDefault passes null to the view model.
            addButton.Click += (sender, e) => viewModel.AddEntry(SelectedEntries().FirstOrDefault());
            // A RightToLeft flow puts the first control added, Cancel, at the right edge, followed
            // by OK, Apply, Remove and Add toward the left.
            buttons.Controls.AddRange(new Control[] { cancelButton, okButton, applyButton, removeButton, addButton });
            unmappedLabel.Dock = DockStyle.Bottom;
            Controls.Add(grid);
            Controls.Add(unmappedLabel);
            Controls.Add(buttons);
            // Enter runs the same duplicate check as clicking OK, and Escape closes through the
            // cancel button's DialogResult.
            AcceptButton = okButton;
            CancelButton = cancelButton;
            UpdateUnmappedLabel();
        }

        private void AddColumn(string property, string header, bool readOnly)
        {
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = property, HeaderText = header, ReadOnly = readOnly });
        }

        private IEnumerable<IPortMappingEntryViewModel> SelectedEntries()
        {
            // Only whole selected rows count. With the grid's default selection mode, clicking a
            // cell selects only that cell, which leaves this empty.
            return grid.SelectedRows.Cast<DataGridViewRow>().Select(row => row.DataBoundItem).OfType<IPortMappingEntryViewModel>();
        }

        private void UpdateUnmappedLabel()
        {
            // Example: three unmapped addresses give the formatted text with 3, and zero clears
            // the label.
            unmappedLabel.Text = viewModel.UnmappedAddressCount > 0
                ? string.Format(Resources.Resources.UnmappedAddresses, viewModel.UnmappedAddressCount)
                : string.Empty;
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            // OK applies nothing itself: it only sets DialogResult for the caller. When duplicates
            // are found, the dialog stays open so the rows can be corrected.
            if (viewModel.GetDuplicateEntries().Any())
            {
                HostApplication.GuiHost.MessageBox.ShowError(Resources.Resources.PortMappingEntriesDuplicates);
                return;
            }

            DialogResult = DialogResult.OK;
        }
    }
}
