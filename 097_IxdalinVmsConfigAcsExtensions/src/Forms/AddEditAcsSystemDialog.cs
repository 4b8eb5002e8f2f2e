/*
 * Runs a modal WinForms dialog that takes a host, port, username and password for an access
 * control system, checks them on every edit, connects asynchronously through ISubsystemConnector,
 * and shows counts taken from the fetched entity tree. A private State value decides the status
 * text and which buttons are enabled; ValidateNetworkAddress and the connect callbacks set it and
 * then call SetEnabledState. During a connect, a WinForms timer advances the progress bar and
 * cancels the shared CancellationTokenSource once the bar is full. The second constructor fills
 * the fields for editing, and callers read Url, Username, Password and AcsSystem after OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Config.AcsExtensions.Properties;
using Ixdalin.Vms.Config.ConfigClient.Infrastructure.NetworkAddressValidator;
using Ixdalin.Vms.Config.DeviceTree;
using Ixdalin.Vms.Shared.Access.AcsWrapper.Contracts.Entities;
using Ixdalin.Vms.Shared.Access.AcsWrapper.Contracts.Services;
using Ixdalin.Vms.Shared.Subsystem.Contracts;
using log4net;

namespace Ixdalin.Vms.Config.AcsExtensions.Forms
{
    public class AddEditAcsSystemDialog : Form
    {
        /// <summary>
        /// The constructor writes this port into udPort, replacing the designer's 443, and the edit
        /// constructor then overwrites it with the address's own port.
        /// </summary>
        private const int DefaultPort = 62904;
        private const int TimeoutMsec = 30000;
        private const int TimerInterval = 500;

        private readonly INetworkAddressValidator validator;
        /// <summary>
        /// Opens the connection whose entity service supplies the tree stored in AcsSystem.
        /// </summary>
        private readonly ISubsystemConnector acsConnector;

        /// <summary>
        /// The current phase of the dialog; every method that assigns it calls SetEnabledState
        /// afterwards, so the label and buttons stay in step with it.
        /// </summary>
        private State state;

        /// <summary>
        /// Holds the status text for UnableToConnect and ConnectError; each path that enters those
        /// states assigns it first.
        /// </summary>
        private string connectErrorText;

        /// <summary>
        /// Holds the source of the connect that is running, or null when none is; the timer tick
        /// and OnClosing cancel through it.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// While this is true, the TextChanged and ValueChanged handlers skip validation, so the
        /// edit constructor can fill several fields before a single check runs.
        /// </summary>
        private bool isNetworkAddressValidationSuspended;
        private bool isEditMode;
        /// <summary>
        /// Together with isEditMode, lets an unchanged address skip the "already exists" check.
        /// </summary>
        private Uri originalUri;

        /// <summary>
        /// Throws ArgumentNullException for either missing service; the dialog then starts in
        /// Start, with Connect and OK disabled.
        /// </summary>
        public AddEditAcsSystemDialog(INetworkAddressValidator validator, ISubsystemConnector acsConnector)
        {
            if (validator == null)
            {
                throw new ArgumentNullException("validator");
            }

            if (acsConnector == null)
            {
                throw new ArgumentNullException("acsConnector");
            }

            this.validator = validator;
            this.acsConnector = acsConnector;

            InitializeComponent();

            tbPassword.SetInvalidCharacters(DeviceTreeValidationProvider.ForbiddenPasswordCharacters, DeviceTreeValidationProvider.ForbiddenPasswordCharactersMessage, AllowedCharSet.ANSI);

            // The port changes here, so ValueChanged runs ValidateNetworkAddress; with an empty
            // address that already yields Start.
            udPort.Value = DefaultPort;
            state = State.Start;
            // With the designer's Step of 1, 60 ticks at 500 ms give about 30 seconds before
            // OnProgressTimerTick reports a timeout.
            progressbar.Maximum = 60;
            this.progressTimer.Interval = 500;

            SetEnabledState();
        }

        /// <summary>
        /// Runs the basic constructor first, so the services are checked before the address.
        /// </summary>
        public AddEditAcsSystemDialog(INetworkAddressValidator validator, ISubsystemConnector acsConnector, Uri address, string username, string password)
            : this(validator, acsConnector)
        {
            if (address == null)
            {
                throw new ArgumentNullException("address");
            }

            originalUri = address;
            isEditMode = true;
            isNetworkAddressValidationSuspended = true;
            tbNetworkAddress.Text = address.Host;
            // udPort accepts 0 to 65535; a Port outside that range, such as -1 for a scheme with
            // no default port, makes this assignment throw ArgumentOutOfRangeException.
            udPort.Value = address.Port;
            tbUsername.Text = username;
            tbPassword.Text = password;
            isNetworkAddressValidationSuspended = false;

            ValidateNetworkAddress();
        }

        public string NetworkAddress
        {
            get
            {
                return tbNetworkAddress.Text.Trim();
            }
        }

        public int Port
        {
            get { return (int)udPort.Value; }
        }

        public Uri Url
        {
            get
            {
                Uri uri;
                return Uri.TryCreate(string.Format("https://{0}:{1}", NetworkAddress, Port), UriKind.Absolute, out uri) ? uri : null;
            }
        }

        public string Username
        {
            get
            {
                return tbUsername.Text;
            }
        }

        public string Password
        {
            get
            {
                return tbPassword.Text;
            }
        }

        /// <summary>
        /// Set only after the entity tree has been fetched; editing a field afterwards leaves the
        /// old tree here but disables OK until the next successful connect.
        /// </summary>
        public AcsSystem AcsSystem { get; private set; }

        /// <summary>
        /// This async void handler relies on ConnectDeviceAsync catching everything; the buttons
        /// disabled here are enabled again only through SetEnabledState.
        /// </summary>
        private async void OnConnectClick(object sender, EventArgs e)
        {
            var networkAddress = NetworkAddress.Trim();
            this.buttonOk.Enabled = false;
            this.buttonConnect.Enabled = false;
            this.lbStatus.Text = string.Format(Resources.AcsConnecting, networkAddress);
            this.progressbar.Value = progressbar.Minimum;
            this.progressTimer.Start();

            await ConnectDeviceAsync();
        }

        private async Task ConnectDeviceAsync()
        {
            // Clears the counts first, so a failed or cancelled attempt does not leave the figures
            // from an earlier connect on screen.
            tbNumberOfControllers.Text = string.Empty;
            tbNumberOfEntrances.Text = string.Empty;
            tbNumberOfReaders.Text = string.Empty;
            tbNumberOfDoors.Text = string.Empty;
            tbNumberOfControllerRelays.Text = string.Empty;
            tbNumberOfControllerInputs.Text = string.Empty;
            // A timeout enables Connect again while the old task may still be unwinding; the local
            // copy lets the finally block clear the field only if no newer connect has replaced
            // it.
            var ownTokenSource = new CancellationTokenSource();
            cancellationTokenSource = ownTokenSource;
            try
            {
                var cancellationToken = ownTokenSource.Token;
                Logger.DebugFormat("connect started");
                // The proxy is disposed after the tree is fetched and the counts are shown.
                using (var acsProxy = await acsConnector.ConnectAsync(
                    Url.ToString(),
                    Username,
                    Password,
                    null,
                    cancellationToken))
                {
                    IAcsEntityService acsEntityService;
                    // A missing entity service throws, and the general catch below turns that into
                    // ShowConnectError.
                    if (acsProxy.ServiceProvider.TryGetService(out acsEntityService))
                    {
                        AcsSystem = await acsEntityService.GetEntityTreeAsync(cancellationToken);
                        ShowFinished();
                    }
                    else
                    {
                        throw new InvalidOperationException("unknown service IAcsEntityService");
                    }

                    Logger.DebugFormat("connect finished");
                }
            }
            catch (OperationCanceledException)
            {
                Logger.DebugFormat("connect canceled");
            }
            catch (Exception ex)
            {
                Logger.ErrorFormat("exception occurred: {0}", ex);
                ShowConnectError();
            }
            finally
            {
                if (cancellationTokenSource == ownTokenSource)
                {
                    cancellationTokenSource = null;
                }
            }
        }

        /// <summary>
        /// Runs inside ConnectDeviceAsync's try block, so an exception during the counting ends in
        /// ShowConnectError.
        /// </summary>
        private void ShowFinished()
        {
            this.progressTimer.Stop();
            this.progressbar.Value = progressbar.Maximum;
            state = State.Connected;

            var numberOfControllers = 0;
            var numberOfEntrances = 0;
            var numberOfReaders = 0;
            var numberOfDoors = 0;
            var numberOfControllerRelays = 0;
            var numberOfControllerInputs = 0;
            // Example: controller A with 2 relays and entrances holding 1 and 2 readers, plus
            // controller B with 1 relay and no entrances, gives 2 controllers, 3 relays, 2
            // entrances and 3 readers.
            foreach (var controller in AcsSystem.Controllers)
            {
                numberOfControllers++;
                numberOfControllerRelays = numberOfControllerRelays + controller.Relays.Count(); 
                numberOfControllerInputs = numberOfControllerInputs + controller.Inputs.Count(); 
                foreach (var entrance in controller.Entrances)
                {
                    numberOfEntrances++;
                    numberOfReaders += entrance.Readers.Count();
                    numberOfDoors += entrance.Doors.Count();
                }
            }

            tbNumberOfControllers.Text = numberOfControllers.ToString();
            tbNumberOfEntrances.Text = numberOfEntrances.ToString();
            tbNumberOfReaders.Text = numberOfReaders.ToString();
            tbNumberOfDoors.Text = numberOfDoors.ToString();
            tbNumberOfControllerRelays.Text = numberOfControllerRelays.ToString();
            tbNumberOfControllerInputs.Text = numberOfControllerInputs.ToString();
            SetEnabledState();
        }

        /// <summary>
        /// Resets the bar to empty and enables Connect again for a retry.
        /// </summary>
        private void ShowConnectError()
        {
            this.progressTimer.Stop();
            this.progressbar.Value = progressbar.Minimum;

            state = State.ConnectError;
            connectErrorText = Resources.AcsConnectError;
            SetEnabledState();
        }

        /// <summary>
        /// OK is enabled only in the Connected state, so the OK result always follows a successful
        /// fetch.
        /// </summary>
        private void OnOkClick(object sender, EventArgs e)
        {
            this.DialogResult = global::System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Each tick adds one step; when the tick finds the bar full, it stops the timer, cancels
        /// the connect and reports Timeout.
        /// </summary>
        private void OnProgressTimerTick(object sender, EventArgs e)
        {
            if (this.progressbar.Value < this.progressbar.Maximum)
            {
                this.progressbar.PerformStep();
                return;
            }

            this.progressTimer.Stop();
            this.cancellationTokenSource.Cancel();
            state = State.Timeout;
            SetEnabledState();
        }

        /// <summary>
        /// Wired to the address and username boxes only, so edits to the password do not trigger
        /// validation.
        /// </summary>
        private void OnTextChanged(object sender, EventArgs e)
        {
            ValidateNetworkAddress();
        }

        private void OnPortValueChanged(object sender, EventArgs e)
        {
            ValidateNetworkAddress();
        }

        /// <summary>
        /// Validates the entered connection data and updates the <see cref="state"/>. Please note that the button enabled states will be 
        /// recalculated!
        /// </summary>
        private void ValidateNetworkAddress()
        {
            if (isNetworkAddressValidationSuspended)
            {
                return;
            }

            // The checks run in order: an empty address or unparseable Url gives Start with a
            // blank status; an invalid or already existing address gives UnableToConnect with a
            // message; an empty username gives Start; otherwise the state is AbleToConnect.
            var breakValidation = false;
            if (string.IsNullOrWhiteSpace(NetworkAddress))
            {
                state = State.Start;
                breakValidation = true;
            }
            else if (Url == null)
            {
                state = State.Start;
                breakValidation = true;
            }
            else if (!validator.IsValid(Url.OriginalString, AllowedNetworkAddressesEnum.HostNameAsIpAddress))
            {
                connectErrorText = Resources.NetworkAddressIsInvalid;
                state = State.UnableToConnect;
                breakValidation = true;
            }

            if (!breakValidation)
            {
                if (isEditMode)
                {
                    // An unchanged address in edit mode is never rejected as already existing; a
                    // changed one is checked against both the config and event URL types.
                    if (!Url.Equals(originalUri) && validator.Exist(Url.OriginalString, AddressTypes.ConfigUrl | AddressTypes.EventUrl))
                    {
                        connectErrorText = Resources.NetworkAddressAlreadyExists;
                        state = State.UnableToConnect;
                        breakValidation = true;
                    }
                }
                else
                {
                    if (validator.Exist(Url.OriginalString, AddressTypes.ConfigUrl | AddressTypes.EventUrl))
                    {
                        connectErrorText = Resources.NetworkAddressAlreadyExists;
                        state = State.UnableToConnect;
                        breakValidation = true;
                    }
                }
            }

            // Example: a valid, unused address with an empty username still ends in Start, so
            // Connect stays disabled and no status is shown.
            if (!breakValidation && string.IsNullOrWhiteSpace(Username))
            {
                state = State.Start;
                breakValidation = true;
            }

            if (!breakValidation)
            {
                state = State.AbleToConnect;
            }

            // Any edit after a successful connect replaces Connected, which disables OK until the
            // user connects again.
            SetEnabledState();
        }

        /// <summary>
        /// Sets the Enabled state of the buttons based on the <see cref="state"/>.
        /// </summary>
        private void SetEnabledState()
        {
            // Connect is enabled in AbleToConnect, Timeout, Connected and ConnectError; OK is
            // enabled only in Connected.
            switch (state)
            {
                case State.Start:
                    this.lbStatus.Text = string.Empty;
                    this.buttonConnect.Enabled = false;
                    this.buttonOk.Enabled = false;
                    break;
                case State.UnableToConnect:
                    this.lbStatus.Text = string.IsNullOrEmpty(connectErrorText) ? Resources.AcsWrongInput : connectErrorText;
                    this.buttonConnect.Enabled = false;
                    this.buttonOk.Enabled = false;
                    break;
                case State.AbleToConnect:
                    this.lbStatus.Text = Resources.AcsAbleToConnect;
                    this.buttonConnect.Enabled = true;
                    this.buttonOk.Enabled = false;
                    break;
                case State.Timeout:
                    this.lbStatus.Text = Resources.Timeout;
                    this.buttonConnect.Enabled = true;
                    this.buttonOk.Enabled = false;
                    break;
                case State.Connected:
                    this.lbStatus.Text = Resources.AcsFinished;
                    this.buttonConnect.Enabled = true;
                    this.buttonOk.Enabled = true;
                    break;
                case State.ConnectError:
                    this.lbStatus.Text = string.IsNullOrEmpty(connectErrorText) ? Resources.AcsConnectError : connectErrorText;
                    this.buttonConnect.Enabled = true;
                    this.buttonOk.Enabled = false;
                    break;
            }
        }

        /// <summary>
        /// The timer is stopped first so a late tick cannot fire; a running connect is then
        /// cancelled after base.OnClosing, without looking at e.Cancel.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            progressTimer.Stop();
            base.OnClosing(e);

            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Cancel();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddEditAcsSystemDialog));
            this.lbStatus = new System.Windows.Forms.Label();
            this.progressbar = new System.Windows.Forms.ProgressBar();
            this.buttonConnect = new Infragistics.Win.Misc.UltraButton();
            this.buttonCancel = new Infragistics.Win.Misc.UltraButton();
            this.buttonOk = new Infragistics.Win.Misc.UltraButton();
            this.progressTimer = new System.Windows.Forms.Timer(this.components);
            this.groupAccessSystem = new System.Windows.Forms.GroupBox();
            this.tbNumberOfDoors = new System.Windows.Forms.TextBox();
            this.labelNumberOfDoors = new System.Windows.Forms.Label();
            this.tbNumberOfReaders = new System.Windows.Forms.TextBox();
            this.tbNumberOfEntrances = new System.Windows.Forms.TextBox();
            this.tbNumberOfControllers = new System.Windows.Forms.TextBox();
            this.labelNumberOfReaders = new System.Windows.Forms.Label();
            this.labelNumberOfEntrances = new System.Windows.Forms.Label();
            this.labelNumberOfControllers = new System.Windows.Forms.Label();
            this.groupConnection = new System.Windows.Forms.GroupBox();
            this.lbNetworkAddress = new System.Windows.Forms.Label();
            this.udPort = new System.Windows.Forms.NumericUpDown();
            this.lnPassword = new System.Windows.Forms.Label();
            this.lbUsername = new System.Windows.Forms.Label();
            this.tbNetworkAddress = new System.Windows.Forms.TextBox();
            this.tbUsername = new System.Windows.Forms.TextBox();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.labelNumberOfControllerRelays = new System.Windows.Forms.Label();
            this.labelNumberOfControllerInputs = new System.Windows.Forms.Label();
            this.tbNumberOfControllerRelays = new System.Windows.Forms.TextBox();
            this.tbNumberOfControllerInputs = new System.Windows.Forms.TextBox();
            this.groupAccessSystem.SuspendLayout();
            this.groupConnection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udPort)).BeginInit();
            this.SuspendLayout();
            // 
            // lbStatus
            // 
            resources.ApplyResources(this.lbStatus, "lbStatus");
            this.lbStatus.Name = "lbStatus";
            // 
            // progressbar
            // 
            resources.ApplyResources(this.progressbar, "progressbar");
            this.progressbar.Maximum = 60;
            this.progressbar.Name = "progressbar";
            this.progressbar.Step = 1;
            // 
            // buttonConnect
            // 
            resources.ApplyResources(this.buttonConnect, "buttonConnect");
            this.buttonConnect.Name = "buttonConnect";
            this.buttonConnect.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.buttonConnect.Click += new System.EventHandler(this.OnConnectClick);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this.buttonOk.Click += new System.EventHandler(this.OnOkClick);
            // 
            // progressTimer
            // 
            this.progressTimer.Interval = 500;
            this.progressTimer.Tick += new System.EventHandler(this.OnProgressTimerTick);
            // 
            // groupAccessSystem
            // 
            this.groupAccessSystem.Controls.Add(this.tbNumberOfControllerInputs);
            this.groupAccessSystem.Controls.Add(this.tbNumberOfControllerRelays);
            this.groupAccessSystem.Controls.Add(this.labelNumberOfControllerRelays);
            this.groupAccessSystem.Controls.Add(this.labelNumberOfControllerInputs);
            this.groupAccessSystem.Controls.Add(this.tbNumberOfDoors);
            this.groupAccessSystem.Controls.Add(this.labelNumberOfDoors);
            this.groupAccessSystem.Controls.Add(this.tbNumberOfReaders);
            this.groupAccessSystem.Controls.Add(this.tbNumberOfEntrances);
            this.groupAccessSystem.Controls.Add(this.tbNumberOfControllers);
            this.groupAccessSystem.Controls.Add(this.labelNumberOfReaders);
            this.groupAccessSystem.Controls.Add(this.labelNumberOfEntrances);
            this.groupAccessSystem.Controls.Add(this.labelNumberOfControllers);
            resources.ApplyResources(this.groupAccessSystem, "groupAccessSystem");
            this.groupAccessSystem.Name = "groupAccessSystem";
            this.groupAccessSystem.TabStop = false;
            // 
            // tbNumberOfDoors
            // 
            resources.ApplyResources(this.tbNumberOfDoors, "tbNumberOfDoors");
            this.tbNumberOfDoors.Name = "tbNumberOfDoors";
            this.tbNumberOfDoors.ReadOnly = true;
            // 
            // labelNumberOfDoors
            // 
            resources.ApplyResources(this.labelNumberOfDoors, "labelNumberOfDoors");
            this.labelNumberOfDoors.Name = "labelNumberOfDoors";
            // 
            // tbNumberOfReaders
            // 
            resources.ApplyResources(this.tbNumberOfReaders, "tbNumberOfReaders");
            this.tbNumberOfReaders.Name = "tbNumberOfReaders";
            this.tbNumberOfReaders.ReadOnly = true;
            // 
            // tbNumberOfEntrances
            // 
            resources.ApplyResources(this.tbNumberOfEntrances, "tbNumberOfEntrances");
            this.tbNumberOfEntrances.Name = "tbNumberOfEntrances";
            this.tbNumberOfEntrances.ReadOnly = true;
            // 
            // tbNumberOfControllers
            // 
            resources.ApplyResources(this.tbNumberOfControllers, "tbNumberOfControllers");
            this.tbNumberOfControllers.Name = "tbNumberOfControllers";
            this.tbNumberOfControllers.ReadOnly = true;
            // 
            // labelNumberOfReaders
            // 
            resources.ApplyResources(this.labelNumberOfReaders, "labelNumberOfReaders");
            this.labelNumberOfReaders.Name = "labelNumberOfReaders";
            // 
            // labelNumberOfEntrances
            // 
            resources.ApplyResources(this.labelNumberOfEntrances, "labelNumberOfEntrances");
            this.labelNumberOfEntrances.Name = "labelNumberOfEntrances";
            // 
            // labelNumberOfControllers
            // 
            resources.ApplyResources(this.labelNumberOfControllers, "labelNumberOfControllers");
            this.labelNumberOfControllers.Name = "labelNumberOfControllers";
            // 
            // groupConnection
            // 
            this.groupConnection.Controls.Add(this.lbNetworkAddress);
            this.groupConnection.Controls.Add(this.udPort);
            this.groupConnection.Controls.Add(this.lnPassword);
            this.groupConnection.Controls.Add(this.lbUsername);
            this.groupConnection.Controls.Add(this.tbNetworkAddress);
            this.groupConnection.Controls.Add(this.tbUsername);
            this.groupConnection.Controls.Add(this.tbPassword);
            resources.ApplyResources(this.groupConnection, "groupConnection");
            this.groupConnection.Name = "groupConnection";
            this.groupConnection.TabStop = false;
            // 
            // lbNetworkAddress
            // 
            resources.ApplyResources(this.lbNetworkAddress, "lbNetworkAddress");
            this.lbNetworkAddress.Name = "lbNetworkAddress";
            // 
            // udPort
            // 
            resources.ApplyResources(this.udPort, "udPort");
            this.udPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.udPort.Name = "udPort";
            this.udPort.Value = new decimal(new int[] {
            443,
            0,
            0,
            0});
            this.udPort.ValueChanged += new System.EventHandler(this.OnPortValueChanged);
            // 
            // lnPassword
            // 
            resources.ApplyResources(this.lnPassword, "lnPassword");
            this.lnPassword.Name = "lnPassword";
            // 
            // lbUsername
            // 
            resources.ApplyResources(this.lbUsername, "lbUsername");
            this.lbUsername.Name = "lbUsername";
            // 
            // tbNetworkAddress
            // 
            resources.ApplyResources(this.tbNetworkAddress, "tbNetworkAddress");
            this.tbNetworkAddress.Name = "tbNetworkAddress";
            this.tbNetworkAddress.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // tbUsername
            // 
            resources.ApplyResources(this.tbUsername, "tbUsername");
            this.tbUsername.Name = "tbUsername";
            this.tbUsername.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // tbPassword
            // 
            resources.ApplyResources(this.tbPassword, "tbPassword");
            this.tbPassword.Name = "tbPassword";
            // 
            // labelNumberOfControllerRelays
            // 
            resources.ApplyResources(this.labelNumberOfControllerRelays, "labelNumberOfControllerRelays");
            this.labelNumberOfControllerRelays.Name = "labelNumberOfControllerRelays";
            // 
            // labelNumberOfControllerInputs
            // 
            resources.ApplyResources(this.labelNumberOfControllerInputs, "labelNumberOfControllerInputs");
            this.labelNumberOfControllerInputs.Name = "labelNumberOfControllerInputs";
            // 
            // tbNumberOfControllerRelays
            // 
            resources.ApplyResources(this.tbNumberOfControllerRelays, "tbNumberOfControllerRelays");
            this.tbNumberOfControllerRelays.Name = "tbNumberOfControllerRelays";
            this.tbNumberOfControllerRelays.ReadOnly = true;
            // 
            // tbNumberOfControllerInputs
            // 
            resources.ApplyResources(this.tbNumberOfControllerInputs, "tbNumberOfControllerInputs");
            this.tbNumberOfControllerInputs.Name = "tbNumberOfControllerInputs";
            this.tbNumberOfControllerInputs.ReadOnly = true;
            // 
            // AddEditAcsSystemDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupConnection);
            this.Controls.Add(this.groupAccessSystem);
            this.Controls.Add(this.lbStatus);
            this.Controls.Add(this.progressbar);
            this.Controls.Add(this.buttonConnect);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddEditAcsSystemDialog";
            this.groupAccessSystem.ResumeLayout(false);
            this.groupAccessSystem.PerformLayout();
            this.groupConnection.ResumeLayout(false);
            this.groupConnection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udPort)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private Label lbStatus;
        private ProgressBar progressbar;
        private Infragistics.Win.Misc.UltraButton buttonConnect;
        private Infragistics.Win.Misc.UltraButton buttonCancel;
        private Infragistics.Win.Misc.UltraButton buttonOk;
        private System.Windows.Forms.Timer progressTimer;
        private GroupBox groupAccessSystem;
        private TextBox tbNumberOfReaders;
        private TextBox tbNumberOfEntrances;
        private TextBox tbNumberOfControllers;
        private Label labelNumberOfReaders;
        private Label labelNumberOfEntrances;
        private Label labelNumberOfControllers;
        private GroupBox groupConnection;
        private Label lbNetworkAddress;
        private NumericUpDown udPort;
        private Label lnPassword;
        private Label lbUsername;
        private TextBox tbNetworkAddress;
        private TextBox tbUsername;
        private TextBox tbPassword;
        private TextBox tbNumberOfDoors;
        private Label labelNumberOfDoors;

        /// <summary>
        /// Represents the current state the dialog is in.
        /// </summary>
        private enum State
        {
            /// <summary>
            /// No usable input yet; the status is blank and both buttons are disabled.
            /// </summary>
            Start,
            AbleToConnect,
            /// <summary>
            /// The input was rejected by the validator; connectErrorText holds the reason.
            /// </summary>
            UnableToConnect,
            /// <summary>
            /// The progress bar filled before the connect finished, and the connect was cancelled.
            /// </summary>
            Timeout,
            Connected,
            ConnectError
        }
        private TextBox tbNumberOfControllerInputs;
        private TextBox tbNumberOfControllerRelays;
        private Label labelNumberOfControllerRelays;
        private Label labelNumberOfControllerInputs;

        /// <summary>
        /// Writes the start, finish, cancel and error entries for each connect attempt.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(AddEditAcsSystemDialog));
    }
}
