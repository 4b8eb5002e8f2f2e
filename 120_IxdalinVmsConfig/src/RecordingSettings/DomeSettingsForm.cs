/*
 * A dialog for setting up a PTZ camera's predefined positions and auxiliary commands while its
 * live stream is shown. The constructor checks its inputs and builds the controllers: positions
 * always, aux commands only when the camera and protocol allow it. OnLoad creates the stream view
 * and hands it to the model, and the Closed handler undoes that. The Goto and Save buttons act on
 * whichever tab is active. OK writes the controllers' changes to the repository, and a right-click
 * on the video opens an iris and focus menu that drives the model in steps of 10.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Ixdalin.Cctv.DeviceApi;
using Ixdalin.Vms.Client.OpClient.VideoComp;
using Ixdalin.Vms.Client.Shared.StreamVisualization;
using Ixdalin.Vms.Client.Shared.StreamVisualization.Panoramic;
using Ixdalin.Vms.Config;
using Ixdalin.Vms.Frontend.Shared.ConfigurationApi.RecordingSettings.Model;
using Ixdalin.Vms.Frontend.Shared.DomeProtocolProvider;
using ObjectRepository;
using ObjectRepository.Packages.Dvr;
using ObjectRepository.Packages.Vms;
using ObjectRepository.Vms;
using Resource = Ixdalin.Vms.Config.Resource;
using log4net;
using Infragistics.Win.UltraWinTabControl;
using Ixdalin.HostApplication.Gui;
using ObjectRepository.Packages.Core;

namespace Ixdalin.Vms.Config.RecordingSettings
{
    /// <summary>
    /// Handlers rely on tab index 0 being predefined positions and index 1 being aux commands,
    /// matching the order the tabs are added in InitializeComponent.
    /// </summary>
    public sealed class DomeSettingsForm : IxdalinForm
    {
        private                                Panel                         cameoPanel;
        private                                Infragistics.Win.Misc.UltraButton btnCancel;
        private                                Infragistics.Win.Misc.UltraButton btnOK;
        private                                Infragistics.Win.Misc.UltraButton btnSave;
        private                                Infragistics.Win.Misc.UltraButton btnGotoPos;
        private                                UltraTabControl               ultraTabControl;
        private                                UltraTabSharedControlsPage    ultraTabSharedControlsPage1;
        private                                UltraTabPageControl           ultraTabPageControl1;
        private                                UltraTabPageControl           ultraTabPageControl2;
        private                                PredefinedPositionsControl    predefinedPositionsControl1;
        private                                AuxCommandControl             auxCommandControl1;
        private                                StreamVisualizationControl    vizualizationControl;
        /// <summary>
        /// One tooltip instance is reused, and the tab-change handler swaps the text of the two
        /// action buttons.
        /// </summary>
        private readonly                       ToolTip                       toolTip         = new ToolTip();
        private readonly                       DomeSettingsModel             domeSettingsModel;
        private readonly                       PredefinedPositionsController predefinedPositionsController;
        /// <summary>
        /// Stays null whenever the commands tab is disabled, so every use checks for null first.
        /// </summary>
        private readonly                       AuxCommandsController         auxCommandController;
        private readonly                       CameraData                    cameraData;
        private static readonly                ILog                          Logger          = LogManager.GetLogger(typeof(DomeSettingsForm));

        /// <summary>
        /// Throws ArgumentNullException for any null argument and for null PtzSettings, because
        /// PtzSettings.Protocol is read below to decide aux support. All checks run before any
        /// control is built.
        /// </summary>
        internal DomeSettingsForm(CameraDataObject camera, CameraData cameraData, DomeProtocolProvider domeProtocolProvider, DomeSettingsModel domeSettingsModel)
        {
            if (domeSettingsModel == null)
            {
                throw new ArgumentNullException("domeSettingsModel");
            }

            if (domeProtocolProvider == null)
            {
                throw new ArgumentNullException("domeProtocolProvider");
            }

            if (cameraData == null)
            {
                throw new ArgumentNullException("cameraData");
            }
            if (cameraData.PtzSettings == null)
            {
                throw new ArgumentNullException("cameraData", "PtzSettings must not be null");
            }

            if (camera == null)
            {
                throw new ArgumentNullException("camera");
            }

            this.cameraData        = cameraData;
            this.domeSettingsModel = domeSettingsModel;

            // Must run first, because the button images, the controllers and the tab enabling
            // below all touch controls it creates.
            this.InitializeComponent();

            btnGotoPos.Appearance.Image = Resource.GotoPreposition_24;
            btnSave.Appearance.Image    = Resource.SavePreposition_24;
            
            // Always created, so the OK, Save and Goto handlers use it without a null check.
            predefinedPositionsController = new PredefinedPositionsController(predefinedPositionsControl1, camera, ObjectRepositoryAccess.Latest);
            
            Text = string.Format(Resource.DomeSettingsTitle, camera.DisplayName);

            if (cameraData.IsRoiEnabled)
            {
                // Since camera doesn't support aux commands if ROI enabled, we're disabling A/M commands tab.
                ultraTabControl.Tabs[1].Enabled = false;
            }
            else
            {
                // The commands tab ends up disabled in three cases: ROI enabled, the protocol
                // lacks aux support, or the camera is a DvrCameraDataObject. For example, a
                // non-DVR camera whose protocol supports aux commands, with ROI off, gets a
                // controller and a usable tab.
                if (domeProtocolProvider.SupportsAuxCommands(cameraData.PtzSettings.Protocol) && !(camera is DvrCameraDataObject))
                {
                    auxCommandController = new AuxCommandsController(auxCommandControl1, camera, ObjectRepositoryAccess.Latest);
                }
                else
                {
                    ultraTabControl.Tabs[1].Enabled = false;
                }
            }

            // Tooltip text for the action buttons is set only from this handler.
            ultraTabControl.ActiveTabChanged += OnUltraTabControlActiveTabChanged;
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DomeSettingsForm));
            UltraTab ultraTab1 = new UltraTab();
            UltraTab ultraTab2 = new UltraTab();
            this.ultraTabPageControl1 = new UltraTabPageControl();
            this.predefinedPositionsControl1 = new PredefinedPositionsControl();
            this.ultraTabPageControl2 = new UltraTabPageControl();
            this.auxCommandControl1 = new AuxCommandControl();
            this.cameoPanel = new Panel();
            this.btnOK = new Infragistics.Win.Misc.UltraButton();
            this.btnCancel = new Infragistics.Win.Misc.UltraButton();
            this.btnGotoPos = new Infragistics.Win.Misc.UltraButton();
            this.btnSave = new Infragistics.Win.Misc.UltraButton();
            this.ultraTabControl = new UltraTabControl();
            this.ultraTabSharedControlsPage1 = new UltraTabSharedControlsPage();
            this.ultraTabPageControl1.SuspendLayout();
            this.ultraTabPageControl2.SuspendLayout();
            ((ISupportInitialize)this.ultraTabControl).BeginInit();
            this.ultraTabControl.SuspendLayout();
            this.ultraTabSharedControlsPage1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraTabPageControl1
            // 
            this.ultraTabPageControl1.Controls.Add(this.predefinedPositionsControl1);
            resources.ApplyResources(this.ultraTabPageControl1, "ultraTabPageControl1");
            this.ultraTabPageControl1.Name = "ultraTabPageControl1";
            // 
            // predefinedPositionsControl1
            // 
            resources.ApplyResources(this.predefinedPositionsControl1, "predefinedPositionsControl1");
            this.predefinedPositionsControl1.Name = "predefinedPositionsControl1";
            this.predefinedPositionsControl1.SelectedItem = null;
            // 
            // ultraTabPageControl2
            // 
            this.ultraTabPageControl2.Controls.Add(this.auxCommandControl1);
            resources.ApplyResources(this.ultraTabPageControl2, "ultraTabPageControl2");
            this.ultraTabPageControl2.Name = "ultraTabPageControl2";
            // 
            // auxCommandControl1
            // 
            resources.ApplyResources(this.auxCommandControl1, "auxCommandControl1");
            this.auxCommandControl1.Name = "auxCommandControl1";
            this.auxCommandControl1.SelectedItem = null;
            // 
            // cameoPanel
            // 
            resources.ApplyResources(this.cameoPanel, "cameoPanel");
            this.cameoPanel.Name = "cameoPanel";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.BackColorInternal = System.Drawing.Color.Transparent;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.btnOK.Click += new EventHandler(this.OnBtnOkClick);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.BackColorInternal = System.Drawing.Color.Transparent;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            // 
            // btnGotoPos
            // 
            this.btnGotoPos.BackColorInternal = System.Drawing.Color.Transparent;
            this.btnGotoPos.ImageSize = new System.Drawing.Size(24, 24);
            resources.ApplyResources(this.btnGotoPos, "btnGotoPos");
            this.btnGotoPos.Name = "btnGotoPos";
            this.btnGotoPos.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.btnGotoPos.Click += new EventHandler(this.OnBtnGotoPosClick);
            // 
            // btnSave
            // 
            this.btnSave.BackColorInternal = System.Drawing.Color.Transparent;
            this.btnSave.ImageSize = new System.Drawing.Size(24, 24);
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            this.btnSave.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.btnSave.Click += new EventHandler(this.OnBtnSaveClick);
            // 
            // ultraTabControl
            // 
            this.ultraTabControl.Controls.Add(this.ultraTabSharedControlsPage1);
            this.ultraTabControl.Controls.Add(this.ultraTabPageControl1);
            this.ultraTabControl.Controls.Add(this.ultraTabPageControl2);
            resources.ApplyResources(this.ultraTabControl, "ultraTabControl");
            this.ultraTabControl.Name = "ultraTabControl";
            this.ultraTabControl.SharedControls.AddRange(new Control[] { this.predefinedPositionsControl1 });
            this.ultraTabControl.SharedControlsPage = this.ultraTabSharedControlsPage1;
            ultraTab1.TabPage = this.ultraTabPageControl1;
            resources.ApplyResources(ultraTab1, "ultraTab1");
            ultraTab1.ForceApplyResources = "";
            ultraTab2.TabPage = this.ultraTabPageControl2;
            resources.ApplyResources(ultraTab2, "ultraTab2");
            ultraTab2.ForceApplyResources = "";
            this.ultraTabControl.Tabs.AddRange(new UltraTab[] { ultraTab1, ultraTab2 });
            // 
            // ultraTabSharedControlsPage1
            // 
            this.ultraTabSharedControlsPage1.Controls.Add(this.predefinedPositionsControl1);
            resources.ApplyResources(this.ultraTabSharedControlsPage1, "ultraTabSharedControlsPage1");
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            // 
            // DomeSettingsForm
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.ultraTabControl);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnGotoPos);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.cameoPanel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DomeSettingsForm";
            this.Closed += new EventHandler(this.OnDomeSettingsFormClosed);
            this.ultraTabPageControl1.ResumeLayout(false);
            this.ultraTabPageControl2.ResumeLayout(false);
            ((ISupportInitialize)this.ultraTabControl).EndInit();
            this.ultraTabControl.ResumeLayout(false);
            this.ultraTabSharedControlsPage1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The stream control is created and parented before base.OnLoad. The model receives it
        /// only afterwards, and then the mouse and field handlers are attached.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // Moved it just before setting the parent for the y axis inversion problem.
            vizualizationControl = new StreamVisualizationControl
            {
                Parent = cameoPanel,
                Enabled = true,
                Dock = DockStyle.Fill,
                Location = new System.Drawing.Point(0, 0),
                Size = new System.Drawing.Size(666, 375),
                Name = "axCameo1"
            };

            base.OnLoad(e);

            // The model supplies CameraController, which the Goto and Save handlers pass to the
            // controllers.
            domeSettingsModel.OnLoad(vizualizationControl);
            vizualizationControl.ImageDecoder.MouseUpEvent += this.OnMouseUp;
            // While the max-positions field has focus, AcceptButton is cleared so that pressing
            // Enter there does not close the dialog with OK. Leaving the field restores it.
            predefinedPositionsControl1.maxPredefinedPos.Enter += OnMaxPredefinedPosOnEnter;
            predefinedPositionsControl1.maxPredefinedPos.Leave += OnMaxPredefinedPosOnLeave;
        }

        private void OnMaxPredefinedPosOnEnter(object sender, EventArgs args)
        {
            AcceptButton = null;
        }

        private void OnMaxPredefinedPosOnLeave(object sender, EventArgs args)
        {
            AcceptButton = btnOK;
        }

        /// <summary>
        /// Reverses OnLoad in order: unhook the mouse handler, unload the model, then dispose the
        /// stream control. If a step throws, the remaining steps are skipped and the exception is
        /// only logged at info level, so closing still completes.
        /// </summary>
        private void OnDomeSettingsFormClosed(object sender, EventArgs e)
        {
            try
            {
                vizualizationControl.ImageDecoder.MouseUpEvent -= this.OnMouseUp;

                domeSettingsModel.OnUnload();

                vizualizationControl.Dispose();
                vizualizationControl = null;
            }
            catch (Exception ex)
            {
                Logger.InfoFormat("Exception while shutting down: " + ex.Message);
            }
        }

        private void OnBtnGotoPosClick(object sender, EventArgs e)
        {
            // On tab 0, the selected position is sent through the model's camera controller
            // together with the stream view.
            UltraTab activeTab = ultraTabControl.ActiveTab;
            // if predefined positions tab is active
            if (activeTab.Index == 0)
            {
                predefinedPositionsController.Execute(domeSettingsModel.CameraController, vizualizationControl);
            }
            // else case is for commands. This check is done to avoid exception thrown when command tab is disabled.
            else if (activeTab.Index == 1)
            {
                // Guards the case where the commands tab was disabled and no controller exists.
                if (auxCommandController != null)
                {
                    auxCommandController.Execute(domeSettingsModel.CameraController);
                }
            }
        }

        /// <summary>
        /// Acts only on the positions tab. On the commands tab, Save does nothing here.
        /// </summary>
        private void OnBtnSaveClick(object sender, EventArgs e)
        {
            if (ultraTabControl.ActiveTab.Index == 0)
            {
                predefinedPositionsController.Save(domeSettingsModel.CameraController, vizualizationControl);
            }
        }

        /// <summary>
        /// btnOK has DialogResult.OK, so the dialog closes after this handler writes both
        /// controllers' pending changes to the repository.
        /// </summary>
        private void OnBtnOkClick(object sender, EventArgs e)
        {
            //update repository every time the OK button is pressed
            predefinedPositionsController.UpdateRepository();
            if (auxCommandController != null)
            {
                auxCommandController.UpdateRepository();
            }
        }
        
        protected override void OnAppearanceChanged(Ixdalin.HostApplication.Api.Appearance appearance)
        {
            base.OnAppearanceChanged(appearance);
            predefinedPositionsControl1.ChangeAppearance(appearance);
            // The aux control is restyled only when it is enabled.
            if (auxCommandControl1.Enabled)
            {
                auxCommandControl1.ChangeAppearance(appearance);
            }
        }

        private void OnUltraTabControlActiveTabChanged(object sender, ActiveTabChangedEventArgs e)
        {
            // The sender is the tab control itself. The tooltip strings are looked up by key in
            // the Infragistics tab-control resources.
            UltraTabControl activeTab = (UltraTabControl)sender;
            if (activeTab.ActiveTab.Index == 0)
            {
                toolTip.SetToolTip(btnGotoPos, Infragistics.Win.UltraWinTabControl.Resources.GetString("IDS_ToolGotoPos"));
                toolTip.SetToolTip(btnSave, Infragistics.Win.UltraWinTabControl.Resources.GetString("IDS_ToolSavePos"));
            }
            else if (activeTab.ActiveTab.Index == 1)
            {
                toolTip.SetToolTip(btnGotoPos, Infragistics.Win.UltraWinTabControl.Resources.GetString("IDS_ToolExecCommand"));
                toolTip.SetToolTip(btnSave, Infragistics.Win.UltraWinTabControl.Resources.GetString("IDS_ToolSaveCommand"));
            }
        }

        /// <summary>
        /// Shows the menu only for a right button, after mapping through
        /// TransformDecoderMouseButtons, and only for non-panoramic cameras. Any other button or
        /// camera type is ignored.
        /// </summary>
        private void OnMouseUp(object sender, MouseUpEventArg e)
        {
            // For some reason the left button is implicitly also pressed, e.button is set to Right only
            if (StreamVisualizationControl.TransformDecoderMouseButtons(e.button) == MouseButtons.Right && !cameraData.IsPanoramicCamera)
            {
                ContextMenu contextMenu = new ContextMenu();
                MenuItem    irisPlus    = new MenuItem(Resource.IrisPlus, this.MenuIrisPlusClicked);
                contextMenu.MenuItems.Add(irisPlus);
                MenuItem irisMinus = new MenuItem(Resource.IrisMinus, this.MenuIrisMinusClicked);
                contextMenu.MenuItems.Add(irisMinus);

                MenuItem focusPlus = new MenuItem(Resource.FocusPlus, this.MenuFocusPlusClicked);
                contextMenu.MenuItems.Add(focusPlus);
                MenuItem focusMinus = new MenuItem(Resource.FocusMinus, this.MenuFocusMinusClicked);
                contextMenu.MenuItems.Add(focusMinus);

                // e.x and e.y are relative to the stream control. They are converted to screen
                // coordinates and then to form client coordinates, because the menu is shown with
                // the form as its owner. For example, (10,20) in a control placed at (5,40) on the
                // form becomes (15,60).
                System.Drawing.Point locationOnForm = vizualizationControl.PointToScreen(
                    new System.Drawing.Point(e.x, e.y));

                contextMenu.Show(this, this.PointToClient(locationOnForm));
            }
        }

        /// <summary>
        /// Each iris and focus item passes a fixed step of +10 or -10 to the model. The sign sets
        /// the direction.
        /// </summary>
        private void MenuIrisPlusClicked(object sender, EventArgs e)
        {
            this.domeSettingsModel.Iris( 10);
        }

        private void MenuIrisMinusClicked(object sender, EventArgs e)
        {
            this.domeSettingsModel.Iris(-10);
        }

        private void MenuFocusPlusClicked(object sender, EventArgs e)
        {
            this.domeSettingsModel.Focus( 10);
        }

        private void MenuFocusMinusClicked(object sender, EventArgs e)
        {
            this.domeSettingsModel.Focus(-10);
        }
    }
}
