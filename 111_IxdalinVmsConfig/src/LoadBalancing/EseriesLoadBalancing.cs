/*
 * Edits the bitrate and session limits of up to four iSCSI ports of one storage, two per
 * controller group: IscsiController1 and IscsiController12 map to the 11 and 12 controls,
 * IscsiController2 and IscsiController22 to the 21 and 22 controls. The constructor fills the
 * read-only name, type and address fields and creates hidden overlay boxes over the up-downs of
 * present ports. OnLoad first sets the up-down maxima. If every present port is already managed,
 * it shows the stored limits. Otherwise it reads the VRM configuration asynchronously, and
 * OnVrmConfigData fills the unmanaged ports from the VRM hard limits. OnOk writes all present
 * ports back into the data object and marks them managed.
 */
namespace Ixdalin.Vms.Config.LoadBalancing
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using Ixdalin.StoreManagerUI;
    using Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector;
    using Ixdalin.Vms.Client.ConfigClient.RcpPlus.RcppConnector.VrmData;

    using Vcs.VidosLite.ConfigManager.Resources.Iscsi;

    using TypeInfo = Vcs.VidosLite.ConfigManager.Resources.Iscsi.TypeInfo;

    using ObjectRepository.Packages.Core;
    using ObjectRepository.Packages.Nvr;
    using System.Threading;

    public partial class EseriesLoadBalancing : Form
    {
        /// <summary>
        /// Storage data object that is edited in place; only OnOk writes to it, and its Parent must
        /// be an OperatingVrmDataObject or the casts in OnLoad and OnVrmConfigData throw.
        /// </summary>
        private readonly EseriesStorageDataObject eseriesDo;
        private readonly IVrmConfigReader vrmConfigReader;
        /// <summary>
        /// Overlay boxes, one per up-down of a present port, that hide the up-downs and show
        /// progress or failure text while VRM data is read.
        /// </summary>
        private readonly List<TextBox> messageOverlays = new List<TextBox>();
        private readonly SynchronizationContext context;
        /// <summary>
        /// Set to true when the first VRM read starts and cleared on the first null result, so
        /// exactly one retry is made before failure is shown.
        /// </summary>
        private bool connectAgain;
        /// <summary>
        /// Designer label texts saved before InitializeInputfields overwrites the labels, so the
        /// channel number is appended to the base text and not to a prior result.
        /// </summary>
        private readonly string channel11LabelText;
        private readonly string channel12LabelText;
        private readonly string channel21LabelText;
        private readonly string channel22LabelText;

        public EseriesLoadBalancing(EseriesStorageDataObject eseriesDo, IVrmConfigReader vrmConfigReader)
        {
            // Checked before the field is stored, because InitializeInputfields and every handler
            // dereference it without further checks.
            if (eseriesDo == null)
            {
                throw new ArgumentNullException("eseriesDo");
            }
            // Need to receive SynchronizationContext from current VMS config client context. Can't make RCP+ call from this thread.
            context = SynchronizationContext.Current;
            this.eseriesDo = eseriesDo;
            this.vrmConfigReader = vrmConfigReader;
            InitializeComponent();
            
            // Must run after InitializeComponent, which is where ApplyResources gives the labels
            // their text.
            channel11LabelText = this.channel11Label.Text;
            channel12LabelText = this.channel12Label.Text;
            channel21LabelText = this.channel21Label.Text;
            channel22LabelText = this.channel22Label.Text;
            
            // GetStorageTypeText, called from here, throws for an unknown storage type, so such a
            // type makes the constructor throw and no dialog is shown.
            InitializeInputfields();
        }

        private void InitializeInputfields()
        {
            this.tbEseriesName.Text = this.eseriesDo.DisplayName;

            // IscsiType.Minor is cast to the ISCSI device type enum, and the result is mapped to
            // its display name.
            this.tbEseriesType.Text = GetStorageTypeText((ISCSIDeviceType)eseriesDo.IscsiType.Minor);

            if (eseriesDo.IscsiController1 != null)
            {
                tbIscsiPort11.Text = eseriesDo.IscsiController1.NetworkAddress;
                // Appends the channel number to the saved base text; for example, a base text
                // "Channel" and ChannelNumber 2 give "Channel 2".
                channel11Label.Text = string.Format("{0} {1}", channel11LabelText, eseriesDo.IscsiController1.ChannelNumber);
                // Overlays are created only for present ports, so messageOverlays holds between
                // zero and eight boxes.
                CreateMessageTextbox(this.groupBox1, this.nuMaxBitrate11);
                CreateMessageTextbox(this.groupBox1, this.nuMaxSessions11);
            }
            else
            {
                // An absent port keeps its up-downs disabled and gets no overlay, so it never
                // shows a progress message and OnOk never reads it.
                this.nuMaxBitrate11.Enabled = false;
                this.nuMaxSessions11.Enabled = false;
            }

            if (eseriesDo.IscsiController12 != null)
            {
                tbIscsiPort12.Text = eseriesDo.IscsiController12.NetworkAddress;
                channel12Label.Text = string.Format("{0} {1}", channel12LabelText, eseriesDo.IscsiController12.ChannelNumber);
                CreateMessageTextbox(this.groupBox1, this.nuMaxBitrate12);
                CreateMessageTextbox(this.groupBox1, this.nuMaxSessions12);
            }
            else
            {
                this.nuMaxBitrate12.Enabled = false;
                this.nuMaxSessions12.Enabled = false;
            }
            
            if (eseriesDo.IscsiController2 != null)
            {
                tbIscsiPort21.Text = eseriesDo.IscsiController2.NetworkAddress;
                channel21Label.Text = string.Format("{0} {1}", channel21LabelText, eseriesDo.IscsiController2.ChannelNumber);
                CreateMessageTextbox(this.groupBox2, this.nuMaxBitrate21);
                CreateMessageTextbox(this.groupBox2, this.nuMaxSessions21);
            }
            else
            {
                this.nuMaxBitrate21.Enabled = false;
                this.nuMaxSessions21.Enabled = false;
            }
            
            if (eseriesDo.IscsiController22 != null)
            {
                tbIscsiPort22.Text = eseriesDo.IscsiController22.NetworkAddress;
                channel22Label.Text = string.Format("{0} {1}", channel22LabelText, eseriesDo.IscsiController22.ChannelNumber);
                CreateMessageTextbox(this.groupBox2, this.nuMaxBitrate22);
                CreateMessageTextbox(this.groupBox2, this.nuMaxSessions22);
            }
            else
            {
                this.nuMaxBitrate22.Enabled = false;
                this.nuMaxSessions22.Enabled = false;
            }
        }

        /// <summary>
        /// Places a read-only text box over the given up-down. Both share the same group box, so
        /// the up-down's Location, which is relative to that parent, is also valid for the box.
        /// </summary>
        private void CreateMessageTextbox(GroupBox parentControl, NumericUpDown upDown)
        {
            TextBox messageTextBox = new TextBox();
            parentControl.Controls.Add(messageTextBox);
            messageOverlays.Add(messageTextBox);
            messageTextBox.Location = upDown.Location;
            messageTextBox.Size = upDown.Size;
            messageTextBox.ReadOnly = true;
            // Hidden until OnLoad decides that VRM data must be fetched; BringToFront makes it
            // cover the up-down once it is shown.
            messageTextBox.Visible = false;
            messageTextBox.BringToFront();
        }

        private static string GetStorageTypeText(ISCSIDeviceType storageType)
        {
            // The unsupported type is handled first and gets a generic label, because the lookup
            // table below may not contain it.
            if (storageType == ISCSIDeviceType.ISCSI_DEVICE_UNSUPPORTED_TYPE)
            {
                return Resource.Other;
            }

            if (ConfigControl.SupportedIscsiTypesStatic.TryGetValue(storageType, out TypeInfo typeInfo))
            {
                return typeInfo.GuiName;
            }

            // Any other type that is missing from the table is treated as an error, not shown with
            // a fallback text.
            throw new InvalidOperationException("unknown type " + storageType);
        }
        /// <summary>
        /// Handles the OK click; btnOk's DialogResult then closes the dialog with OK. OK is enabled
        /// only when stored or VRM-derived values are in every present up-down.
        /// </summary>
        private void OnOk(object sender, EventArgs e)
        {
            
            if (eseriesDo.IscsiController1 != null)
            {
                // Saving marks the port managed, so the next OnLoad takes the stored-values path
                // and does not query the VRM again.
                this.eseriesDo.IscsiController1.ManagedLoadBalancing = true;
                // The decimal up-down value is cast to int, which drops any fractional part.
                this.eseriesDo.IscsiController1.MaxBitrate = (int)nuMaxBitrate11.Value;
                this.eseriesDo.IscsiController1.MaxSessions = (int)nuMaxSessions11.Value;
            }
            
            if (eseriesDo.IscsiController12 != null)
            {
                this.eseriesDo.IscsiController12.ManagedLoadBalancing = true;
                this.eseriesDo.IscsiController12.MaxBitrate = (int)nuMaxBitrate12.Value;
                this.eseriesDo.IscsiController12.MaxSessions = (int)nuMaxSessions12.Value;
            }
            
            if (eseriesDo.IscsiController2 != null)
            {
                this.eseriesDo.IscsiController2.ManagedLoadBalancing = true;
                this.eseriesDo.IscsiController2.MaxBitrate = (int)nuMaxBitrate21.Value;
                this.eseriesDo.IscsiController2.MaxSessions = (int)nuMaxSessions21.Value;
            }
            
            if (eseriesDo.IscsiController22 != null)
            {
                this.eseriesDo.IscsiController22.ManagedLoadBalancing = true;
                this.eseriesDo.IscsiController22.MaxBitrate = (int)nuMaxBitrate22.Value;
                this.eseriesDo.IscsiController22.MaxSessions = (int)nuMaxSessions22.Value;
            }
        }

        /// <summary>
        /// The maxima must be set before any Value is assigned. NumericUpDown throws
        /// ArgumentOutOfRangeException for a Value above Maximum, and the designer maxima of 512
        /// and 2000 are replaced here for present ports.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            SetMaximumValues();
            // The VRM is queried if at least one present port is not yet managed. Absent ports do
            // not count. For example, with only IscsiController1 present and managed, the stored
            // values are used.
            if ((this.eseriesDo.IscsiController1 != null && !this.eseriesDo.IscsiController1.ManagedLoadBalancing)
                || (this.eseriesDo.IscsiController12 != null && !this.eseriesDo.IscsiController12.ManagedLoadBalancing)
                || (this.eseriesDo.IscsiController2 != null && !this.eseriesDo.IscsiController2.ManagedLoadBalancing)
                || this.eseriesDo.IscsiController22 != null && !this.eseriesDo.IscsiController22.ManagedLoadBalancing)
            {
                // OK is disabled and removed as the accept button, so the dialog cannot be
                // confirmed before the up-downs hold VRM-derived values.
                btnOk.Enabled = false;
                this.AcceptButton = null;
                foreach (TextBox overlay in this.messageOverlays)
                {
                    overlay.Visible = true;
                    overlay.Text = Resource.RetrievingData;
                }

                // Armed before the call, so a null result from this first read triggers one retry
                // in OnVrmConfigData.
                this.connectAgain = true;
                OperatingVrmDataObject vrmDataObject = (OperatingVrmDataObject)eseriesDo.Parent;
                this.vrmConfigReader.ReadConfigurationAsynchronously(
                    vrmDataObject.Protocol,
                    vrmDataObject.NetworkAddress,
                    vrmDataObject.UserName,
                    vrmDataObject.Password,
                    OnVrmConfigData);
            }
            else
            {
                // Reached only when every present port is managed, which is the precondition that
                // SetValuesFromDataObject checks.
                SetValuesFromDataObject();
            }
        }

        /// <summary>
        /// Copies the stored limits of every present port into its up-downs. It throws if any
        /// present port is unmanaged, because such a port has no stored limits to show.
        /// </summary>
        private void SetValuesFromDataObject()
        {
            bool exists1 = this.eseriesDo.IscsiController1 != null;
            bool exists12 = this.eseriesDo.IscsiController12 != null;
            if (exists1)
            {
                if (!this.eseriesDo.IscsiController1.ManagedLoadBalancing)
                {
                    throw new InvalidOperationException("not managed load balancing");
                }
                // The stored values must lie within the maxima from SetMaximumValues, or the
                // NumericUpDown assignment throws.
                nuMaxBitrate11.Value = this.eseriesDo.IscsiController1.MaxBitrate;
                nuMaxSessions11.Value = this.eseriesDo.IscsiController1.MaxSessions;
            }
            if (exists12)
            {
                if (!this.eseriesDo.IscsiController12.ManagedLoadBalancing)
                {
                    throw new InvalidOperationException("not managed load balancing");
                }
                nuMaxBitrate12.Value = this.eseriesDo.IscsiController12.MaxBitrate;
                nuMaxSessions12.Value = this.eseriesDo.IscsiController12.MaxSessions;
            }

            bool exists2 = this.eseriesDo.IscsiController2 != null;
            bool exists22 = this.eseriesDo.IscsiController22 != null;
            if (exists2)
            {
                if (!this.eseriesDo.IscsiController2.ManagedLoadBalancing)
                {
                    throw new InvalidOperationException("not managed load balancing");
                }
                nuMaxBitrate21.Value = this.eseriesDo.IscsiController2.MaxBitrate;
                nuMaxSessions21.Value = this.eseriesDo.IscsiController2.MaxSessions;
            }
            if (exists22)
            {
                if (!this.eseriesDo.IscsiController22.ManagedLoadBalancing)
                {
                    throw new InvalidOperationException("not managed load balancing");
                }
                nuMaxBitrate22.Value = this.eseriesDo.IscsiController22.MaxBitrate;
                nuMaxSessions22.Value = this.eseriesDo.IscsiController22.MaxSessions;
            }
        }

        /// <summary>
        /// Each port's maxima depend on the storage type and on whether its partner port in the
        /// same group exists: port 1 is paired with 12, and port 2 with 22. For example, if
        /// IscsiController12 is null, port 1 is called with false.
        /// </summary>
        private void SetMaximumValues()
        {
            bool exists1 = this.eseriesDo.IscsiController1 != null;
            bool exists12 = this.eseriesDo.IscsiController12 != null;
            if (exists1)
            {
                nuMaxBitrate11.Maximum = DefaultLoadBalancing.MaximumMaxBitrate(
                    this.eseriesDo.IscsiType.Minor,
                    exists12);
                nuMaxSessions11.Maximum = DefaultLoadBalancing.MaximumMaxSessions(
                    this.eseriesDo.IscsiType.Minor,
                    exists12);
            }
            if (exists12)
            {
                nuMaxBitrate12.Maximum = DefaultLoadBalancing.MaximumMaxBitrate(
                    this.eseriesDo.IscsiType.Minor,
                    exists1);
                nuMaxSessions12.Maximum = DefaultLoadBalancing.MaximumMaxSessions(
                    this.eseriesDo.IscsiType.Minor,
                    exists1);
            }

            
            bool exists2 = this.eseriesDo.IscsiController2 != null;
            bool exists22 = this.eseriesDo.IscsiController22 != null;
            if (exists2)
            {
                nuMaxBitrate21.Maximum = DefaultLoadBalancing.MaximumMaxBitrate(
                    this.eseriesDo.IscsiType.Minor,
                    exists22);
                nuMaxSessions21.Maximum = DefaultLoadBalancing.MaximumMaxSessions(
                    this.eseriesDo.IscsiType.Minor,
                    exists22);
            }
            if (exists22)
            {
                nuMaxBitrate22.Maximum = DefaultLoadBalancing.MaximumMaxBitrate(
                    this.eseriesDo.IscsiType.Minor,
                    exists2);
                nuMaxSessions22.Maximum = DefaultLoadBalancing.MaximumMaxSessions(
                    this.eseriesDo.IscsiType.Minor,
                    exists2);
            }
        }
        
        /// <summary>
        /// Callback of ReadConfigurationAsynchronously. Its whole body is posted to the context
        /// captured in the constructor, so the controls are touched and any repeat read is started
        /// from that context.
        /// </summary>
        private void OnVrmConfigData(VrmConfigurationData configData)
        {
            context.Post(state =>
            {
                if (configData != null)
                {
                    // Success needs both a non-null result and a matching storage Id for every
                    // unmanaged present port. If any port is unmatched, failure is shown without a
                    // retry.
                    if (OvertakeDataFromVrm(configData))
                    {
                        btnOk.Enabled = true;
                        this.AcceptButton = btnOk;
                        foreach (TextBox overlay in this.messageOverlays)
                        {
                            overlay.Visible = false;
                        }

                        // Fills the managed ports from the data object. Unmanaged ports keep the
                        // hard limits that OvertakeDataFromVrm has just written into their
                        // up-downs.
                        CopyDataFromDataObject();
                    }
                    else
                    {
                        btnOk.Enabled = false;
                        foreach (TextBox overlay in this.messageOverlays)
                        {
                            overlay.Text = Resource.RetrievingDataFailed;
                        }
                    }
                }
                else
                {
                    // A null result is treated as a failed read. The first one clears the flag and
                    // reads again, and the second one shows failure.
                    if (this.connectAgain)
                    {
                        this.connectAgain = false;
                        OperatingVrmDataObject vrmDataObject = (OperatingVrmDataObject)eseriesDo.Parent;
                        this.vrmConfigReader.ReadConfigurationAsynchronously(
                            vrmDataObject.Protocol,
                            vrmDataObject.NetworkAddress,
                            vrmDataObject.UserName,
                            vrmDataObject.Password,
                            OnVrmConfigData);
                    }
                    else
                    {
                        // Failure leaves the overlays visible with failure text and OK disabled,
                        // so only Cancel can close the dialog.
                        btnOk.Enabled = false;
                        foreach (TextBox overlay in this.messageOverlays)
                        {
                            overlay.Text = Resource.RetrievingDataFailed;
                        }
                    }
                }
            }, null);
        }

        /// <summary>
        /// Fills only ports that are present and managed. Unlike SetValuesFromDataObject, it skips
        /// unmanaged ports instead of throwing, because it runs when some ports get their values
        /// from the VRM.
        /// </summary>
        private void CopyDataFromDataObject()
        {
            if (eseriesDo.IscsiController1 != null && eseriesDo.IscsiController1.ManagedLoadBalancing)
            {
                nuMaxBitrate11.Value = this.eseriesDo.IscsiController1.MaxBitrate;
                nuMaxSessions11.Value = this.eseriesDo.IscsiController1.MaxSessions;
            }
            if (eseriesDo.IscsiController12 != null && eseriesDo.IscsiController12.ManagedLoadBalancing)
            {
                nuMaxBitrate12.Value = this.eseriesDo.IscsiController12.MaxBitrate;
                nuMaxSessions12.Value = this.eseriesDo.IscsiController12.MaxSessions;
            }
            if (eseriesDo.IscsiController2 != null && eseriesDo.IscsiController2.ManagedLoadBalancing)
            {
                nuMaxBitrate21.Value = this.eseriesDo.IscsiController2.MaxBitrate;
                nuMaxSessions21.Value = this.eseriesDo.IscsiController2.MaxSessions;
            }
            if (eseriesDo.IscsiController22 != null && eseriesDo.IscsiController22.ManagedLoadBalancing)
            {
                nuMaxBitrate22.Value = this.eseriesDo.IscsiController22.MaxBitrate;
                nuMaxSessions22.Value = this.eseriesDo.IscsiController22.MaxSessions;
            }
        }

        /// <summary>
        /// Writes VRM hard limits into the up-downs of unmanaged ports whose address equals a
        /// storage Id. The data object itself changes only in OnOk. A flag starts true only for an
        /// absent or managed port. It becomes true only through a match on an unmanaged port. Empty Pools
        /// yield true only when all four ports are absent or managed. If an Id appears twice across pools, the
        /// later match wins.
        /// </summary>
        private bool OvertakeDataFromVrm(VrmConfigurationData configData)
        {
            // For example, if ports 11 and 21 are unmanaged and only port 11's address appears as
            // a storage Id, foundIqdn21 stays false and the method returns false.
            bool foundIqdn11 = this.eseriesDo.IscsiController1 == null || this.eseriesDo.IscsiController1.ManagedLoadBalancing;
            bool foundIqdn12 = this.eseriesDo.IscsiController12 == null || this.eseriesDo.IscsiController12.ManagedLoadBalancing;
            bool foundIqdn21 = this.eseriesDo.IscsiController2 == null || this.eseriesDo.IscsiController2.ManagedLoadBalancing;
            bool foundIqdn22 = this.eseriesDo.IscsiController22 == null || this.eseriesDo.IscsiController22.ManagedLoadBalancing;
            foreach (VrmPoolData poolData in configData.Pools)
            {
                foreach (VrmStorageData storageData in poolData.Storages)
                {
                    // Storage Ids are compared with the port's NetworkAddress using ordinal string
                    // equality, so any difference in case or format prevents a match.
                    if (this.eseriesDo.IscsiController1 != null
                        && !this.eseriesDo.IscsiController1.ManagedLoadBalancing
                        && storageData.Id == eseriesDo.IscsiController1.NetworkAddress)
                    {
                        foundIqdn11 = true;
                        AssignHardLimits(storageData, eseriesDo.IscsiController1, nuMaxBitrate11, nuMaxSessions11);
                    }
                    if (eseriesDo.IscsiController12 != null
                        && !eseriesDo.IscsiController12.ManagedLoadBalancing
                        && storageData.Id == eseriesDo.IscsiController12.NetworkAddress)
                    {
                        foundIqdn12 = true;
                        AssignHardLimits(storageData, eseriesDo.IscsiController12, nuMaxBitrate12, nuMaxSessions12);
                    }
                    if (eseriesDo.IscsiController2 != null
                        && !eseriesDo.IscsiController2.ManagedLoadBalancing
                        && storageData.Id == eseriesDo.IscsiController2.NetworkAddress)
                    {
                        foundIqdn21 = true;
                        AssignHardLimits(storageData, eseriesDo.IscsiController2, nuMaxBitrate21, nuMaxSessions21);
                    }
                    if (eseriesDo.IscsiController22 != null
                        && !eseriesDo.IscsiController22.ManagedLoadBalancing
                        && storageData.Id == eseriesDo.IscsiController22.NetworkAddress)
                    {
                        foundIqdn22 = true;
                        AssignHardLimits(storageData, eseriesDo.IscsiController22, nuMaxBitrate22, nuMaxSessions22);
                    }
                }
            }

            return foundIqdn11 && foundIqdn12 && foundIqdn21 && foundIqdn22;
        }

        /// <summary>
        /// Writes the VRM hard limits into the two up-downs and clamps each to that up-down's
        /// Maximum. For example, a Maximum of 400 with a hard limit of 1000 gives 400, and a hard
        /// limit of 300 gives 300.
        /// </summary>
        private void AssignHardLimits(
            VrmStorageData storageData,
            VrmStorage vrmStorage,
            NumericUpDown maxBitrate,
            NumericUpDown maxSessions)
        {
            // All arguments are checked before either up-down is changed, so a null argument
            // leaves both unchanged.
            if (storageData == null)
            {
                throw new ArgumentNullException("storageData");
            }
            if (vrmStorage == null)
            {
                throw new ArgumentNullException("vrmStorage");
            }
            if (maxBitrate == null)
            {
                throw new ArgumentNullException("maxBitrate");
            }
            if (maxSessions == null)
            {
                throw new ArgumentNullException("maxSessions");
            }

            // Clamping is needed because assigning a Value above Maximum would throw
            // ArgumentOutOfRangeException.
            if (maxBitrate.Maximum >= storageData.PerformanceHardlimit)
            {
                maxBitrate.Value = storageData.PerformanceHardlimit;
            }
            else
            {
                maxBitrate.Value = maxBitrate.Maximum;
            }
            if (maxSessions.Maximum >= storageData.ConnectionsHardlimit)
            {
                maxSessions.Value = storageData.ConnectionsHardlimit;
            }
            else
            {
                maxSessions.Value = maxSessions.Maximum;
            }
        }
    }
}
