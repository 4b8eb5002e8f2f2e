/*
 * Runs a wizard in a WinForms dialog whose pages, page order and page views come from an
 * IWizardViewModel, showing one page view at a time in the main panel. Back and Next first ask the
 * current page to leave through LeavePage, then show the page the view model returns through
 * SetPage; Finish and Cancel hand a FinishWizardEventArgs to the view model, which decides whether
 * the dialog closes. Page views are created on first visit and cached per page view model until
 * the wizard view model is replaced or the dialog is disposed. Property changes on the wizard or
 * the current page refresh the step title, description and button states, and the toolbar filter
 * box forwards its changes to the current view when it implements IFilterableView.
 */
namespace Ixdalin.Vms.Client.ConfigClient.Scan.Views
{
    using Ixdalin.Controls.Toolkit;
    using Ixdalin.Vms.Client.ConfigClient.Scan.ViewModel.Wizard;
    using Ixdalin.Vms.Filter;
    using Infragistics.Win.Misc;
    using Infragistics.Win.UltraWinToolbars;
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;

    internal class ScanWizardDialog : Form
    {
        private IWizardViewModel viewModel;
        private IWizardPageViewModel currentPageViewModel;

        /// <summary>
        /// Cache of created page views, keyed by page view model, so going back reuses a view with
        /// its state; views leave it only through DisposePageViews.
        /// </summary>
        private readonly IDictionary<IWizardPageViewModel, Control> pageViews = new Dictionary<IWizardPageViewModel, Control>();

        private Control currentPageView;
        /// <summary>
        /// Set by SetPage; decides both the Next button text and whether a Next click finishes the
        /// wizard.
        /// </summary>
        private bool isLastPage;
        private IContainer components;
        private Panel panel1;
        private Panel mainPanel;
        private Panel topPanel;
        private Panel bottomPanel;
        private UltraButton nextButton;
        private UltraButton prevButton;
        private UltraButton cancelButton;
        private Ixdalin.Controls.FilterTextBox filterTextBox;
        private UltraToolbarsManager toolbarsManager;
        private UltraToolbarsDockArea _ScanWizardHostView_Toolbars_Dock_Area_Left;
        private UltraToolbarsDockArea _ScanWizardHostView_Toolbars_Dock_Area_Right;
        private UltraToolbarsDockArea _ScanWizardHostView_Toolbars_Dock_Area_Top;
        private UltraToolbarsDockArea _ScanWizardHostView_Toolbars_Dock_Area_Bottom;
        private GroupBox stepInfoBox;
        private Label descriptionLabel;
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ScanWizardDialog));

        public ScanWizardDialog(IWizardViewModel viewModel, IFilterFactory filterFactory, IList<string> filterTextBoxRecentList)
        {
            this.InitializeComponent();
            Ixdalin.Controls.Toolkit.ToolbarHelper.Init(this.toolbarsManager);
            this.toolbarsManager.UseLargeImagesOnToolbar = false;
            this.filterTextBox.FilterFactory = filterFactory;
            this.filterTextBox.RecentList = filterTextBoxRecentList;
            this.filterTextBox.FilterChanged += OnFilterChanged;

            // Assigned last because the setter runs SetPage, which uses the filter box configured
            // just above.
            this.ViewModel = viewModel;
        }

        public IWizardViewModel ViewModel
        {
            get { return viewModel; }

            // The old page is cleared and cached views disposed before the swap, so views made for
            // the old view model are never shown for the new one. The value must not be null,
            // since it is subscribed to and asked for its first page at once.
            set
            {
                ClearPage();
                DisposePageViews();

                if (viewModel != null)
                {
                    viewModel.PropertyChanged -= OnPageRelatedPropertyChanged;
                }

                viewModel = value;
                viewModel.PropertyChanged += OnPageRelatedPropertyChanged;
                SetPage(viewModel.GetFirstPage(), WizardMoveDirection.Forward);
            }
        }
        
        private void DisposePageViews()
        {
            foreach (var pageView in pageViews.Values)
            {
                pageView.Dispose();
            }

            pageViews.Clear();
        }

        /// <summary>
        /// Returns the cached view or asks the view model to create one; a null view throws
        /// InvalidOperationException, so the cache never holds null.
        /// </summary>
        private Control GetPageView(IWizardPageViewModel pageViewModel)
        {
            Control view;
            if (!pageViews.TryGetValue(pageViewModel, out view))
            {
                view = viewModel.CreateView(pageViewModel);
                if (view == null)
                {
                    throw new InvalidOperationException("View creator returned null.");
                }

                pageViews.Add(pageViewModel, view);
                Logger.DebugFormat("Created view for {0}: {1}", pageViewModel.GetType().Name, view.GetType().Name);
            }

            return view;
        }

        /// <summary>
        /// Unsubscribing stops a page that is no longer shown from refreshing the UI. Controls are
        /// removed from the last one back, and the removed views stay cached and undisposed.
        /// </summary>
        private void ClearPage()
        {
            if (currentPageViewModel != null)
            {
                currentPageViewModel.PropertyChanged -= OnPageRelatedPropertyChanged;
            }

            currentPageViewModel = null;

            currentPageView = null;
            while (this.mainPanel.Controls.Count > 0)
            {
                this.mainPanel.Controls.RemoveAt(this.mainPanel.Controls.Count - 1);
            }
        }

        /// <summary>
        /// The page's enter hook runs before its PropertyChanged is subscribed, and
        /// UpdatePageRelatedUiElements runs afterwards to pick up whatever enter changed. The
        /// finally block resumes drawing even when view creation throws.
        /// </summary>
        private void SetPage(IWizardPageViewModel pageViewModel, WizardMoveDirection direction)
        {
            try
            {
                ControlHelper.SuspendDrawing(this);
                ClearPage();
                currentPageView = GetPageView(pageViewModel);
                currentPageViewModel = pageViewModel;

                // PageIndex counts from zero: with PageCount 3, the page at index 2 is the last,
                // so Next reads Finish.
                isLastPage = pageViewModel.PageIndex == viewModel.PageCount - 1;

                currentPageViewModel.InvokeEnter(new EnterPageEventArgs(direction));
                currentPageViewModel.PropertyChanged += OnPageRelatedPropertyChanged;

                currentPageView.Dock = DockStyle.Fill;

                this.mainPanel.Controls.Add(currentPageView);

                nextButton.Text = isLastPage ? Resource.ButtonFinish : Resource.ButtonNext;

                UpdatePageRelatedUiElements();

                // Filtering is stopped on each page change; the box is enabled only for filterable
                // views, and such a view gets an initial change with a null argument.
                this.filterTextBox.StopFiltering();
                IFilterableView filterableView = currentPageView as IFilterableView;
                filterTextBox.Enabled = filterableView != null;
                filterTextBox.NullText = filterableView != null ? filterableView.FilterDescription : Resource.FilterDesciptionDisabled;
                if (filterableView != null)
                {
                    filterableView.OnFilterChanged(this, new FilterChangedEventArgs(null));
                }
            }
            finally
            {
                ControlHelper.ResumeDrawing(this);
            }
        }

        private void OnPageRelatedPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdatePageRelatedUiElements();
        }

        /// <summary>
        /// For PageIndex 0 and PageCount 4, StepInfo gets 1 and 4; that text then fills the page
        /// Title's format placeholder. Back stays disabled on the first page even when the page
        /// allows going backward.
        /// </summary>
        private void UpdatePageRelatedUiElements()
        {
            string stepDescription = string.Format(Resource.StepInfo, currentPageViewModel.PageIndex + 1, viewModel.PageCount);
            stepInfoBox.Text = string.Format(currentPageViewModel.Title, stepDescription);
            descriptionLabel.Text = currentPageViewModel.Description;
            prevButton.Enabled = currentPageViewModel.AllowGoBackward && currentPageViewModel.PageIndex > 0;
            nextButton.Enabled = currentPageViewModel.AllowGoForward;
        }

        /// <summary>
        /// Returns true only when the final action is Proceed. A ProceedWithWarning answered with
        /// OK becomes Proceed; answered with Cancel it stays as it was and navigation stops. A
        /// Cancel that carries a message shows it as information.
        /// </summary>
        private bool LeavePage(WizardMoveDirection direction)
        {
            var leaveArgs = new LeavePageEventArgs(direction);
            currentPageViewModel.InvokeLeave(leaveArgs);

            if (leaveArgs.Action == LeavePageAction.ProceedWithWarning)
            {
                if (Ixdalin.HostApplication.GuiHost.MessageBox.Show(leaveArgs.Message, Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK)
                {
                    leaveArgs.Action = LeavePageAction.Proceed;
                }
            }

            if (leaveArgs.Action == LeavePageAction.Cancel && !string.IsNullOrEmpty(leaveArgs.Message))
            {
                Ixdalin.HostApplication.GuiHost.MessageBox.Show(leaveArgs.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            return leaveArgs.Action == LeavePageAction.Proceed;
        }

        /// <summary>
        /// The Allow flag is checked again here as well as through the button state, so a click is
        /// ignored while the page forbids going back.
        /// </summary>
        private void OnPrevButtonClick(object sender, EventArgs e)
        {
            if (!currentPageViewModel.AllowGoBackward)
            {
                return;
            }

            if (!LeavePage(WizardMoveDirection.Backward))
            {
                return;
            }

            SetPage(viewModel.GetPreviousPage(currentPageViewModel), WizardMoveDirection.Backward);
        }

        /// <summary>
        /// On the last page Next finishes instead of moving on. The view model can clear
        /// CloseDialog to keep the dialog open or change the DialogResult it closes with.
        /// </summary>
        private void OnNextButtonClick(object sender, EventArgs e)
        {
            if (!currentPageViewModel.AllowGoForward)
            {
                return;
            }

            if (!LeavePage(WizardMoveDirection.Forward))
            {
                return;
            }

            if (!isLastPage)
            {
                SetPage(viewModel.GetNextPage(currentPageViewModel), WizardMoveDirection.Forward);
                return;
            }

            var args = new FinishWizardEventArgs(this, true, DialogResult.OK);
            viewModel.InvokeFinish(args);
            if (args.CloseDialog)
            {
                this.DialogResult = args.DialogResult;
                Close();
            }
        }

        /// <summary>
        /// The args start with CloseDialog set and DialogResult Cancel; the view model may change
        /// either before the dialog acts on them.
        /// </summary>
        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            // Cancel is disabled at once so repeated clicks cannot raise a second cancel while the
            // first is handled. If the view model keeps the dialog open, the button is enabled
            // again.
            cancelButton.Enabled = false;
            var args = new FinishWizardEventArgs(this, true, DialogResult.Cancel);
            viewModel.InvokeCancel(args);
            if (args.CloseDialog)
            {
                this.DialogResult = args.DialogResult;
                Close();
            }
            else
            {
                cancelButton.Enabled = true;
            }
        }
        
        /// <summary>
        /// Filter changes are passed on only to a current view that implements IFilterableView, and
        /// are dropped otherwise.
        /// </summary>
        private void OnFilterChanged(object sender, FilterChangedEventArgs e)
        {
            var filterableView = currentPageView as IFilterableView;
            if (filterableView != null)
            {
                filterableView.OnFilterChanged(sender, e);
            }
        }

        /// <summary>
        /// Cached page views are disposed here as well, because ClearPage takes them out of the
        /// control tree and the form's own disposal would not reach the views not shown.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (disposing)
            {
                DisposePageViews();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the panels, buttons and toolbar. The filter box is placed into the toolbar
        /// through a ControlContainerTool, and a spring label tool sits beside it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScanWizardDialog));
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar1 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("FilterToolbar");
            Infragistics.Win.UltraWinToolbars.LabelTool space1 = new Infragistics.Win.UltraWinToolbars.LabelTool("space");
            Infragistics.Win.UltraWinToolbars.ControlContainerTool Filter = new Infragistics.Win.UltraWinToolbars.ControlContainerTool("Filter");
            Infragistics.Win.UltraWinToolbars.ControlContainerTool controlContainerTool3 = new Infragistics.Win.UltraWinToolbars.ControlContainerTool("Filter");
            Infragistics.Win.UltraWinToolbars.LabelTool space2 = new Infragistics.Win.UltraWinToolbars.LabelTool("space");
            this.filterTextBox = new Ixdalin.Controls.FilterTextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.mainPanel = new System.Windows.Forms.Panel();
            this.topPanel = new System.Windows.Forms.Panel();
            this.stepInfoBox = new System.Windows.Forms.GroupBox();
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.nextButton = new Infragistics.Win.Misc.UltraButton();
            this.prevButton = new Infragistics.Win.Misc.UltraButton();
            this.cancelButton = new Infragistics.Win.Misc.UltraButton();
            this.toolbarsManager = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this._ScanWizardHostView_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._ScanWizardHostView_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._ScanWizardHostView_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._ScanWizardHostView_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.panel1.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.stepInfoBox.SuspendLayout();
            this.bottomPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.toolbarsManager)).BeginInit();
            this.SuspendLayout();
            // 
            // filterTextBox
            // 
            resources.ApplyResources(this.filterTextBox, "filterTextBox");
            filterTextBox.FilterFactory = null;
            filterTextBox.MaxRecentEntries = 10;
            this.filterTextBox.Name = "filterTextBox";
            filterTextBox.RecentList = (System.Collections.Generic.IList<string>)resources.GetObject("filterTextBox.RecentList");
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.mainPanel);
            this.panel1.Controls.Add(this.topPanel);
            this.panel1.Controls.Add(this.bottomPanel);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // mainPanel
            // 
            this.mainPanel.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.mainPanel, "mainPanel");
            this.mainPanel.Name = "mainPanel";
            // 
            // topPanel
            // 
            this.topPanel.Controls.Add(this.stepInfoBox);
            resources.ApplyResources(this.topPanel, "topPanel");
            this.topPanel.Name = "topPanel";
            // 
            // stepInfoBox
            // 
            resources.ApplyResources(this.stepInfoBox, "stepInfoBox");
            this.stepInfoBox.Controls.Add(this.descriptionLabel);
            this.stepInfoBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.stepInfoBox.Name = "stepInfoBox";
            this.stepInfoBox.TabStop = false;
            // 
            // descriptionLabel
            // 
            resources.ApplyResources(this.descriptionLabel, "descriptionLabel");
            this.descriptionLabel.ForeColor = System.Drawing.Color.DimGray;
            this.descriptionLabel.Name = "descriptionLabel";
            // 
            // bottomPanel
            // 
            this.bottomPanel.Controls.Add(this.filterTextBox);
            this.bottomPanel.Controls.Add(this.nextButton);
            this.bottomPanel.Controls.Add(this.prevButton);
            this.bottomPanel.Controls.Add(this.cancelButton);
            resources.ApplyResources(this.bottomPanel, "bottomPanel");
            this.bottomPanel.Name = "bottomPanel";
            // 
            // nextButton
            // 
            resources.ApplyResources(this.nextButton, "nextButton");
            this.nextButton.Name = "nextButton";
            this.nextButton.Tag = "       \r\n";
            this.nextButton.Click += new System.EventHandler(this.OnNextButtonClick);
            // 
            // prevButton
            // 
            resources.ApplyResources(this.prevButton, "prevButton");
            this.prevButton.Name = "prevButton";
            this.prevButton.Tag = "       \r\n";
            this.prevButton.Click += new System.EventHandler(this.OnPrevButtonClick);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Tag = "       \r\n";
            this.cancelButton.Click += new System.EventHandler(this.OnCancelButtonClick);
            // 
            // toolbarsManager
            // 
            this.toolbarsManager.DesignerFlags = 1;
            this.toolbarsManager.DockWithinContainer = this;
            this.toolbarsManager.DockWithinContainerBaseType = typeof(System.Windows.Forms.Form);
            this.toolbarsManager.LockToolbars = true;
            this.toolbarsManager.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.Office2003;
            ultraToolbar1.DockedColumn = 0;
            ultraToolbar1.DockedRow = 0;
            Filter.Control = this.filterTextBox;
            ultraToolbar1.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            space1,
            Filter});
           
            ultraToolbar1.Settings.PaddingBottom = 5;
            ultraToolbar1.Settings.PaddingLeft = 3;
            ultraToolbar1.Settings.PaddingRight = 3;
            ultraToolbar1.Settings.PaddingTop = 3;
            resources.ApplyResources(ultraToolbar1, "ultraToolbar1");
            this.toolbarsManager.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            ultraToolbar1});
            this.toolbarsManager.ToolbarSettings.AllowCustomize = Infragistics.Win.DefaultableBoolean.False;
            this.toolbarsManager.ToolbarSettings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
            controlContainerTool3.Control = this.filterTextBox;
            controlContainerTool3.SharedProps.Caption = resources.GetString("resource.Caption");
            space2.SharedProps.Spring = true;
            this.toolbarsManager.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            controlContainerTool3,
            space2});
            // 
            // _ScanWizardHostView_Toolbars_Dock_Area_Left
            // 
            this._ScanWizardHostView_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._ScanWizardHostView_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(229)))), ((int)(((byte)(215)))));
            this._ScanWizardHostView_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._ScanWizardHostView_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this._ScanWizardHostView_Toolbars_Dock_Area_Left, "_ScanWizardHostView_Toolbars_Dock_Area_Left");
            this._ScanWizardHostView_Toolbars_Dock_Area_Left.Name = "_ScanWizardHostView_Toolbars_Dock_Area_Left";
            this._ScanWizardHostView_Toolbars_Dock_Area_Left.ToolbarsManager = this.toolbarsManager;
            // 
            // _ScanWizardHostView_Toolbars_Dock_Area_Right
            // 
            this._ScanWizardHostView_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._ScanWizardHostView_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(229)))), ((int)(((byte)(215)))));
            this._ScanWizardHostView_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._ScanWizardHostView_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this._ScanWizardHostView_Toolbars_Dock_Area_Right, "_ScanWizardHostView_Toolbars_Dock_Area_Right");
            this._ScanWizardHostView_Toolbars_Dock_Area_Right.Name = "_ScanWizardHostView_Toolbars_Dock_Area_Right";
            this._ScanWizardHostView_Toolbars_Dock_Area_Right.ToolbarsManager = this.toolbarsManager;
            // 
            // _ScanWizardHostView_Toolbars_Dock_Area_Top
            // 
            this._ScanWizardHostView_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._ScanWizardHostView_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(229)))), ((int)(((byte)(215)))));
            this._ScanWizardHostView_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._ScanWizardHostView_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this._ScanWizardHostView_Toolbars_Dock_Area_Top, "_ScanWizardHostView_Toolbars_Dock_Area_Top");
            this._ScanWizardHostView_Toolbars_Dock_Area_Top.Name = "_ScanWizardHostView_Toolbars_Dock_Area_Top";
            this._ScanWizardHostView_Toolbars_Dock_Area_Top.ToolbarsManager = this.toolbarsManager;
            // 
            // _ScanWizardHostView_Toolbars_Dock_Area_Bottom
            // 
            this._ScanWizardHostView_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._ScanWizardHostView_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(229)))), ((int)(((byte)(215)))));
            this._ScanWizardHostView_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._ScanWizardHostView_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this._ScanWizardHostView_Toolbars_Dock_Area_Bottom, "_ScanWizardHostView_Toolbars_Dock_Area_Bottom");
            this._ScanWizardHostView_Toolbars_Dock_Area_Bottom.Name = "_ScanWizardHostView_Toolbars_Dock_Area_Bottom";
            this._ScanWizardHostView_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.toolbarsManager;
            // 
            // ScanWizardDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this._ScanWizardHostView_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._ScanWizardHostView_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._ScanWizardHostView_Toolbars_Dock_Area_Top);
            this.Controls.Add(this._ScanWizardHostView_Toolbars_Dock_Area_Bottom);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScanWizardDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.panel1.ResumeLayout(false);
            this.topPanel.ResumeLayout(false);
            this.stepInfoBox.ResumeLayout(false);
            this.bottomPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.toolbarsManager)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
