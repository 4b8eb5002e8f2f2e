using System;
using System.Collections;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.HostApplication.Api;
using Appearance = Ixdalin.HostApplication.Api.Appearance;
using ObjectRepository.Packages.Atm;

namespace Ixdalin.Vms.Config.AtmUIControls
{
    /// <summary>   Editor for IAP(DTP controller). </summary>
    public partial class DtpAdapterEditor : UserControl, IDeviceEditor
    {
        /// <summary>   The object to edit. </summary>
        private DtpDataObject dtpDataObject;

        /// <summary>   Flag of initialization. </summary>
        private bool initialize;

        /// <summary>   Initializes a new instance of the <see cref="DtpAdapterEditor"/> class. </summary>
        public DtpAdapterEditor()
        {
            // Wire up the handler only after InitializeComponent, because serialPort is created
            // there.
            InitializeComponent();
            GroupBoxHelper.Init(ugbConnection);
            serialPort.ComPortChanged += serialPort_ComPortChanged;
            TabHelper.Init(tcDtpSettings);
        }

        /// <summary>   Activates the editor. </summary>
        ///
        /// <param name="objects">  The objects. </param>
        ///
        /// <returns>   An EditorActionResult. </returns>
        public EditorActionResult OnActivate(IList objects)
        {
            if (objects == null || objects.Count == 0)
            {
                return EditorActionResult.Failure;
            }

            // Only the first object is edited. Any object that is not a DtpDataObject makes
            // activation fail.
            this.dtpDataObject = objects[0] as DtpDataObject;
            if (dtpDataObject == null)
            {
                return EditorActionResult.Failure;
            }

            this.LoadFromRepository();

            return EditorActionResult.Success;
        }

        /// <summary>   Accepts the editor content. </summary>
        ///
        /// <returns>   An EditorActionResult. </returns>
        public EditorActionResult OnAccept()
        {
            // Nothing to commit here, since every change was already written by
            // serialPort_ComPortChanged.
            return EditorActionResult.Success;
        }

        /// <summary>   Appearance of user-interface has changed. </summary>
        ///
        /// <param name="appearance">   The appearance instance wand information. </param>
        ///
        /// <returns>   An EditorActionResult. </returns>
        public EditorActionResult OnAppearanceChanged(Appearance appearance)
        {
            return EditorActionResult.Success;
        }
        
        /// <summary>   Called when the editor is deactivated. </summary>
        ///
        /// <returns>   An EditorActionResult. </returns>
        public EditorActionResult OnDeActivate()
        {
            return EditorActionResult.Success;
        }

        /// <summary>   Gets the editor. </summary>
        ///
        /// <value> The editor. </value>
        public Control Editor
        {
            get
            {
                return this;
            }
        }

        /// <summary>   Called when editor modification is canceled. </summary>
        ///
        /// <returns>   An EditorActionResult. </returns>
        public EditorActionResult OnCancel()
        {
            return EditorActionResult.Success;
        }

        /// <summary>   Gets the help identifier. </summary>
        ///
        /// <value> The help identifier. </value>
        public Guid HelpId
        {
            get
            {
                return new Guid("{8bfef1d7-425f-4416-90b4-0623d1fabecc}");
            }
        }

        /// <summary>   Loads and initialize ui elements from repository data object. </summary>
        private void LoadFromRepository()
        {
            // This flag stays set while the list is rebuilt and the stored port is restored.
            // Rebuilding and selecting both raise ComPortChanged, and without the flag the handler
            // would write the first list entry back into the object before the stored port is
            // reselected.
            initialize = true;
            serialPort.Initialize(Helper.GetReservedComPorts(dtpDataObject.ComPort));
            // This must run after Initialize, because the value is looked up among the items just
            // bound.
            serialPort.SelectedComPort = dtpDataObject.ComPort;
            initialize = false;
        }

        /// <summary>   Event that handles "ComPortChanged". </summary>
        ///
        /// <param name="sender">   Source of the event. </param>
        /// <param name="e">        Event information. </param>
        private void serialPort_ComPortChanged(object sender, EventArgs e)
        {
            if (initialize)
            {
                return;
            }

            // The choice is written to the object at once. This is why OnAccept has nothing to
            // save.
            dtpDataObject.ComPort = serialPort.SelectedComPort;
        }
    }
}
