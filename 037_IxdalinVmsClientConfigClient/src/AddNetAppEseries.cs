/*
 * A WinForms dialog that collects the settings for an E-Series iSCSI storage device. The user
 * enters a management address and password and presses Connect, which starts a worker thread
 * running ESeriesDeviceScanner; results are sent back to the UI thread through the
 * SynchronizationContext captured in the constructor. A private State value decides which buttons
 * and group boxes are enabled, and SetEnabledState applies it. Text edits, SetValues and the
 * posted scan results move the dialog between states, and a timer advances the progress bar while
 * a scan runs. OK validates the iSCSI addresses, copies the control values into privately set
 * properties and closes with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.StoreManagerUI;
using Ixdalin.Vms.Config.DeviceTree;
using Ixdalin.Vms.Frontend.ConfigClient.Common.Scanner;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Nvr;

namespace Ixdalin.Vms.Client.ConfigClient
{
	public class AddNetAppEseries : Form
	{
		/// <summary>
		/// Supplied by the caller. It gates Connect by checking the management address in
		/// OnTextChanged, and it rejects any non-empty iSCSI address in OnOkClick.
		/// </summary>
		private readonly Func<string, bool> networkAddressValidator;

		/// <summary>
		/// Maps each device type to a pair. Item2 is the display text shown in tbEseriesType and
		/// matched again by ParseDeviceType. Item1 is passed to the StorageTypeIScsi constructor.
		/// The same dictionary is handed to the scanner.
		/// </summary>
		private readonly Dictionary<ISCSIDeviceType, Tuple<string, string>> currentStorageTypes;

		/// <summary>
		/// Captured in the constructor, so the dialog must be built on the UI thread. The Show*
		/// helpers post through it so that controls are only touched on that thread.
		/// </summary>
		private readonly SynchronizationContext context;

		/// <summary>
		/// The most recently started scan thread. OnConnectClick waits for it briefly before
		/// replacing it.
		/// </summary>
		private Thread thread;

		private AddNetAppEseries.State state;

		/// <summary>
		/// When non-empty, replaces the generic connect-error text shown in the ConnectError state.
		/// </summary>
		private string connectErrorText;

		/// <summary>
		/// Enables the second-controller group box in the Connected state. ShowFinished also uses
		/// it to require at least one second management address.
		/// </summary>
		private bool stateDualController;

		private Tuple<string, string> setIscsiType;

		private string defaultName;

		/// <summary>
		/// The designer label texts, captured once. AdaptChannelLabelText always rebuilds from
		/// these, so repeated scans do not keep appending channel numbers to text that already has
		/// them.
		/// </summary>
		private readonly string channel11LabelText;

		private readonly string channel12LabelText;

		private readonly string channel21LabelText;

		private readonly string channel22LabelText;

		private IContainer components;

		private Button btnCancel;

		private Button btnOk;

		private Button btnConnect;

		private GroupBox gbConnection;

		private Label label4;

		private Label label3;

		private Label label2;

		private GroupBox gbController;

		private Label channel11Label;

		private Label label5;

		private GroupBox gb2ndController;

		private Label lbStatus;

		private ProgressBar progressbar;

		private Label channel21Label;

		private Label label1;

		private TextBox tbPassword;

		private TextBox tbManagementAddress1;

		private TextBox tbName;

		private TextBox tbEseriesType;

		private ComboBox cbManagementAddress2;

		private System.Windows.Forms.Timer progressTimer;

		private Label channel12Label;

		private Label channel22Label;

		private TextBox tbIscsiPort12;

		private TextBox tbIscsiPort11;

		private TextBox tbIscsiPort22;

		private TextBox tbIscsiPort21;

		public StorageTypeIScsi DeviceType
		{
			get;
			private set;
		}

		public bool IsMultipathingDevice
		{
			get;
			private set;
		}

		public string DisplayName
		{
			get;
			private set;
		}

		public string Password
		{
			get;
			private set;
		}

		public string ManagementIp1
		{
			get;
			private set;
		}

		public string ManagementIp2
		{
			get;
			private set;
		}

		public string IscsiIp11
		{
			get;
			private set;
		}

		public int ChannelNb11
		{
			get;
			private set;
		}

		public bool IsIscsi11Backup
		{
			get;
			private set;
		}

		public string IscsiIp21
		{
			get;
			private set;
		}

		public int ChannelNb21
		{
			get;
			private set;
		}

		public bool IsIscsi21Backup
		{
			get;
			private set;
		}

		public string IscsiIp12
		{
			get;
			private set;
		}

		public int ChannelNb12
		{
			get;
			private set;
		}

		public bool IsIscsi12Backup
		{
			get;
			private set;
		}

		public string IscsiIp22
		{
			get;
			private set;
		}

		public int ChannelNb22
		{
			get;
			private set;
		}

		public bool IsIscsi22Backup
		{
			get;
			private set;
		}

		public string UserName
		{
			get
			{
				return "root";
			}
		}

		public string Title
		{
			get
			{
				return Text;
			}
			set
			{
				Text = value;
			}
		}

		/// <summary>
		/// InitializeComponent must run before the label texts are read, because it creates the
		/// labels. The final SetEnabledState leaves the dialog in Start, with Connect, OK and both
		/// controller groups disabled.
		/// </summary>
		public AddNetAppEseries(Func<string, bool> networkAddressValidator, Dictionary<ISCSIDeviceType, Tuple<string, string>> currentStorageTypes, string defaultName)
		{
			this.defaultName = defaultName;
			this.networkAddressValidator = networkAddressValidator;
			this.currentStorageTypes = currentStorageTypes;
			context = SynchronizationContext.Current;
			InitializeComponent();
			state = AddNetAppEseries.State.Start;
			stateDualController = false;
			connectErrorText = string.Empty;
			channel11LabelText = channel11Label.Text;
			channel12LabelText = channel12Label.Text;
			channel21LabelText = channel21Label.Text;
			channel22LabelText = channel22Label.Text;
			SetEnabledState();
		}

		/// <summary>
		/// Pre-fills the dialog from an existing device. At least one of the four iSCSI addresses
		/// must be non-empty. The device's IscsiType.Minor must be a key in currentStorageTypes, or
		/// the dictionary indexer throws. The state ends as AbleToConnect, so OK stays disabled
		/// until a new scan succeeds.
		/// </summary>
		public void SetValues(EseriesStorageDataObject eseriesStorage, string iscsiIp11, string iscsiIp12, string iscsiIp21, string iscsiIp22, int channelNb11, int channelNb12, int channelNb21, int channelNb22, bool isIscsi11Backup, bool isIscsi12Backup, bool isIscsi21Backup, bool isIscsi22Backup)
		{
			if (eseriesStorage == null)
			{
				throw new ArgumentNullException("eseriesStorage");
			}
			if (string.IsNullOrEmpty(iscsiIp11) && string.IsNullOrEmpty(iscsiIp12) && string.IsNullOrEmpty(iscsiIp21) && string.IsNullOrEmpty(iscsiIp22))
			{
				throw new ArgumentException("iscsiIp11, iscsiIp12, iscsiIp21, iscsiIp22 are null or empty");
			}
			tbName.Text = ((CoreDataObject)eseriesStorage).DisplayName;
			tbPassword.Text = eseriesStorage.Password;
			setIscsiType = currentStorageTypes[(ISCSIDeviceType)eseriesStorage.IscsiType.Minor];
			tbEseriesType.Text = setIscsiType.Item2;
			tbIscsiPort11.Text = iscsiIp11;
			tbIscsiPort12.Text = iscsiIp12;
			tbIscsiPort21.Text = iscsiIp21;
			tbIscsiPort22.Text = iscsiIp22;
			ChannelNb11 = channelNb11;
			ChannelNb12 = channelNb12;
			ChannelNb21 = channelNb21;
			ChannelNb22 = channelNb22;
			IsIscsi11Backup = isIscsi11Backup;
			IsIscsi12Backup = isIscsi12Backup;
			IsIscsi21Backup = isIscsi21Backup;
			IsIscsi22Backup = isIscsi22Backup;
			AdaptChannelLabelText(channel11Label, channel11LabelText, channelNb11, isIscsi11Backup);
			AdaptChannelLabelText(channel12Label, channel12LabelText, channelNb12, isIscsi12Backup);
			AdaptChannelLabelText(channel21Label, channel21LabelText, channelNb21, isIscsi21Backup);
			AdaptChannelLabelText(channel22Label, channel22LabelText, channelNb22, isIscsi22Backup);
			tbManagementAddress1.Text = eseriesStorage.ManagementIp1;
			// The combo box is a drop-down list, so its Text can only be a listed item. Adding the
			// stored second address and selecting it makes OnOkClick read that address back.
			cbManagementAddress2.Items.Clear();
			if (!string.IsNullOrEmpty(eseriesStorage.ManagementIp2))
			{
				cbManagementAddress2.Items.Add(eseriesStorage.ManagementIp2);
			}
			if (cbManagementAddress2.Items.Count > 0)
			{
				cbManagementAddress2.SelectedIndex = 0;
			}
			state = AddNetAppEseries.State.AbleToConnect;
			connectErrorText = string.Empty;
			// Treated as dual-controller only when both stored management addresses are non-empty.
			stateDualController = (!string.IsNullOrEmpty(eseriesStorage.ManagementIp1) && !string.IsNullOrEmpty(eseriesStorage.ManagementIp2));
			SetEnabledState();
		}

		private void OnCancelClick(object sender, EventArgs e)
		{
			base.DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// OK and Connect stay disabled until one of the posted Show* handlers calls
		/// SetEnabledState. Join waits at most one second for a previous scan, and a new thread is
		/// started whether or not that scan has ended.
		/// </summary>
		private void OnConnectClick(object sender, EventArgs e)
		{
			btnOk.Enabled = false;
			btnConnect.Enabled = false;
			lbStatus.Text = IscsiResource.EseriesConnecting;
			progressbar.Value = progressbar.Minimum;
			progressTimer.Start();
			if (thread != null)
			{
				thread.Join(1000);
			}
			thread = new Thread(ConnectDevice);
			thread.Start();
		}

		/// <summary>
		/// An iSCSI field is validated only when it is non-empty. Any failing field makes OK return
		/// without a message and leaves the dialog open with no properties set. An empty name falls
		/// back to defaultName.
		/// </summary>
		private void OnOkClick(object sender, EventArgs e)
		{
			if (!string.IsNullOrEmpty(FilterAddress(tbIscsiPort11.Text)) && !networkAddressValidator(FilterAddress(tbIscsiPort11.Text)))
			{
				return;
			}
			if (!string.IsNullOrEmpty(FilterAddress(tbIscsiPort12.Text)) && !networkAddressValidator(FilterAddress(tbIscsiPort12.Text)))
			{
				return;
			}
			if (!string.IsNullOrEmpty(FilterAddress(tbIscsiPort21.Text)) && !networkAddressValidator(FilterAddress(tbIscsiPort21.Text)))
			{
				return;
			}
			if (!string.IsNullOrEmpty(FilterAddress(tbIscsiPort22.Text)) && !networkAddressValidator(FilterAddress(tbIscsiPort22.Text)))
			{
				return;
			}
			DeviceType = ParseDeviceType(tbEseriesType.Text);
			DisplayName = (string.IsNullOrEmpty(tbName.Text) ? defaultName : tbName.Text);
			Password = tbPassword.Text;
			ManagementIp1 = tbManagementAddress1.Text;
			ManagementIp2 = FilterAddress(cbManagementAddress2.Text);
			IscsiIp11 = FilterAddress(tbIscsiPort11.Text);
			IscsiIp12 = FilterAddress(tbIscsiPort12.Text);
			IscsiIp21 = FilterAddress(tbIscsiPort21.Text);
			IscsiIp22 = FilterAddress(tbIscsiPort22.Text);
			base.DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Returns its input unchanged.
		/// </summary>
		private static string FilterAddress(string ip)
		{
			return ip;
		}

		/// <summary>
		/// Looks up the first entry whose display text equals deviceTypeName. If none matches,
		/// FirstOrDefault yields a default pair whose Value is null, and reading Item1 then throws
		/// NullReferenceException.
		/// </summary>
		private StorageTypeIScsi ParseDeviceType(string deviceTypeName)
		{
			KeyValuePair<ISCSIDeviceType, Tuple<string, string>> keyValuePair = Enumerable.FirstOrDefault<KeyValuePair<ISCSIDeviceType, Tuple<string, string>>>(Enumerable.Where<KeyValuePair<ISCSIDeviceType, Tuple<string, string>>>(currentStorageTypes, (KeyValuePair<ISCSIDeviceType, Tuple<string, string>> a) => a.Value.Item2 == deviceTypeName));
			return new StorageTypeIScsi((int)keyValuePair.Key, keyValuePair.Value.Item1);
		}

		/// <summary>
		/// Wired to both the management-address box and the name box. Any change resets the state
		/// to Start or AbleToConnect, even after a successful scan. During a scan,
		/// ShowSysteminformation changes tbName and so triggers this handler. That handler runs
		/// before the ShowFinished post, which then sets the final state.
		/// </summary>
		private void OnTextChanged(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(tbManagementAddress1.Text))
			{
				state = AddNetAppEseries.State.Start;
			}
			else if (!networkAddressValidator(tbManagementAddress1.Text))
			{
				state = AddNetAppEseries.State.Start;
			}
			else
			{
				state = AddNetAppEseries.State.AbleToConnect;
			}
			SetEnabledState();
		}

		/// <summary>
		/// Ticks every 500 ms. When the bar reaches Maximum it stops and shows the timeout text,
		/// but the state is left as it was. Only the posted scan handlers change the state.
		/// </summary>
		private void OnProgressTimerTick(object sender, EventArgs e)
		{
			if (progressbar.Value < progressbar.Maximum)
			{
				progressbar.PerformStep();
				return;
			}
			progressTimer.Stop();
			lbStatus.Text = IscsiResource.EseriesTimeout;
		}

		/// <summary>
		/// Only Connected enables OK and the first-controller group. The second-controller group
		/// also requires stateDualController. ConnectError prefers connectErrorText over the
		/// generic message.
		/// </summary>
		private void SetEnabledState()
		{
			switch (state)
			{
			case AddNetAppEseries.State.Start:
				lbStatus.Text = string.Empty;
				btnConnect.Enabled = false;
				gbController.Enabled = false;
				gb2ndController.Enabled = false;
				btnOk.Enabled = false;
				return;
			case AddNetAppEseries.State.AbleToConnect:
				lbStatus.Text = IscsiResource.EseriesAbleToConnect;
				btnConnect.Enabled = true;
				gbController.Enabled = false;
				gb2ndController.Enabled = false;
				btnOk.Enabled = false;
				return;
			case AddNetAppEseries.State.Connected:
				lbStatus.Text = IscsiResource.EseriesFinished;
				btnConnect.Enabled = true;
				gbController.Enabled = true;
				gb2ndController.Enabled = stateDualController;
				btnOk.Enabled = true;
				return;
			case AddNetAppEseries.State.ConnectError:
				lbStatus.Text = (string.IsNullOrEmpty(connectErrorText) ? IscsiResource.EseriesConnectError : connectErrorText);
				btnConnect.Enabled = true;
				gbController.Enabled = false;
				gb2ndController.Enabled = false;
				btnOk.Enabled = false;
				return;
			default:
				return;
			}
		}

		/// <summary>
		/// Runs on the worker thread. Each Show* call queues a delegate on the UI context, and the
		/// UI applies them in the order posted here. For a dual-controller scan with good port
		/// data, the order is device type, system info, primary ports, alternate ports, then
		/// finished.
		/// </summary>
		private void ConnectDevice()
		{
			ESeriesDeviceScanner scanner = new ESeriesDeviceScanner(tbManagementAddress1.Text, tbPassword.Text, currentStorageTypes);
			scanner.ConnectDevice();
			if (!scanner.ConnectError)
			{
				if (!scanner.DeviceTypeError)
				{
					ShowDeviceType(scanner);
				}
				if (!scanner.ESeriesInfoError)
				{
					ShowSysteminformation(scanner);
				}
				else
				{
					ShowNoSysteminformation();
				}
				if (!scanner.PortInfoError)
				{
					ShowPortInformation(scanner, false);
					// The second controller's ports are shown only when the device reports two
					// controllers, the alternate port data loaded, and dual-controller mode is
					// supported.
					if (scanner.IsDualController && !scanner.PortInfoErrorAlternate && !scanner.DualControllerNotSupportedError)
					{
						ShowPortInformation(scanner, true);
					}
					else
					{
						// Clears the second-controller fields. The channel number 0 resets both
						// labels to their default text, and the empty list empties
						// cbManagementAddress2. If stateDualController was set, a later
						// ShowFinished then reports the missing second management address.
						ShowControllerInfo(new List<string>(), string.Empty, string.Empty, 0, 0, false, false, true);
					}
					// Posted before any ShowFinished, so if the scan also reports success,
					// ShowFinished replaces this error state.
					if (scanner.DualControllerNotSupportedError)
					{
						ShowDualControllerNotSupportedError();
					}
				}
				else
				{
					ShowNoportsAvailableError();
				}
			}
			else
			{
				ShowConnectError();
			}
			// Without ScanSuccess no finished handler is posted, and the error handlers posted
			// above determine the final state.
			if (scanner.ScanSuccess)
			{
				ShowFinished();
			}
		}

		/// <summary>
		/// Both branches pass ManagementIp2List, but ShowControllerInfo only uses it for the
		/// alternate controller.
		/// </summary>
		private void ShowPortInformation(ESeriesDeviceScanner eSeriesDeviceScanner, bool alternateController)
		{
			if (alternateController)
			{
				ShowControllerInfo(eSeriesDeviceScanner.ManagementIp2List, eSeriesDeviceScanner.IScsiPort21, eSeriesDeviceScanner.IScsiPort22, eSeriesDeviceScanner.IScsiPort21ChannelNumber, eSeriesDeviceScanner.IScsiPort22ChannelNumber, eSeriesDeviceScanner.IsIscsiPort21Backup, eSeriesDeviceScanner.IsIscsiPort22Backup, true);
				return;
			}
			ShowControllerInfo(eSeriesDeviceScanner.ManagementIp2List, eSeriesDeviceScanner.IScsiPort11, eSeriesDeviceScanner.IScsiPort12, eSeriesDeviceScanner.IScsiPort11ChannelNumber, eSeriesDeviceScanner.IScsiPort12ChannelNumber, eSeriesDeviceScanner.IsIscsiPort11Backup, eSeriesDeviceScanner.IsIscsiPort12Backup, false);
		}

		/// <summary>
		/// Example: a dual-controller device whose scan left cbManagementAddress2 empty ends in
		/// ConnectError with the missing-address text and an empty bar. Any other case fills the
		/// bar and sets Connected.
		/// </summary>
		private void ShowFinished()
		{
			context.Post(delegate(object a)
			{
				progressTimer.Stop();
				if (stateDualController && cbManagementAddress2.Items.Count == 0)
				{
					connectErrorText = IscsiResource.EseriesMissingSecondManagementIp;
					state = AddNetAppEseries.State.ConnectError;
					progressbar.Value = progressbar.Minimum;
				}
				else
				{
					progressbar.Value = progressbar.Maximum;
					state = AddNetAppEseries.State.Connected;
				}
				SetEnabledState();
			}, null);
		}

		/// <summary>
		/// Sets ConnectError with the no-ports text and an empty progress bar.
		/// </summary>
		private void ShowNoportsAvailableError()
		{
			context.Post(delegate(object a)
			{
				progressTimer.Stop();
				progressbar.Value = progressbar.Minimum;
				state = AddNetAppEseries.State.ConnectError;
				connectErrorText = IscsiResource.EseriesNoportsAvailable;
				SetEnabledState();
			}, null);
		}

		/// <summary>
		/// Reached when system information could not be read. Later posts, such as ShowFinished,
		/// can still replace this state.
		/// </summary>
		private void ShowNoSysteminformation()
		{
			context.Post(delegate(object a)
			{
				progressTimer.Stop();
				progressbar.Value = progressbar.Minimum;
				state = AddNetAppEseries.State.ConnectError;
				connectErrorText = IscsiResource.EseriesNoSystemInformation;
				SetEnabledState();
			}, null);
		}

		/// <summary>
		/// Writing tbName fires OnTextChanged on the UI thread.
		/// </summary>
		private void ShowSysteminformation(ESeriesDeviceScanner eSeriesDeviceScanner)
		{
			context.Post(delegate(object a)
			{
				tbName.Text = eSeriesDeviceScanner.ESeriesName;
			}, null);
		}

		/// <summary>
		/// Posted only when the scanner reports a connection failure, and then it is the only
		/// handler posted besides a possible ShowFinished.
		/// </summary>
		private void ShowConnectError()
		{
			context.Post(delegate(object a)
			{
				progressTimer.Stop();
				progressbar.Value = progressbar.Minimum;
				state = AddNetAppEseries.State.ConnectError;
				connectErrorText = IscsiResource.EseriesConnectError;
				SetEnabledState();
			}, null);
		}

		/// <summary>
		/// The bar is set full even though the state becomes ConnectError. The message is formatted
		/// with the name currently in tbName.
		/// </summary>
		private void ShowDualControllerNotSupportedError()
		{
			context.Post(delegate(object a)
			{
				progressTimer.Stop();
				progressbar.Value = progressbar.Maximum;
				state = AddNetAppEseries.State.ConnectError;
				connectErrorText = string.Format(IscsiResource.EseriesNotSupportedError, tbName.Text);
				SetEnabledState();
			}, null);
		}

		/// <summary>
		/// Posted first, so stateDualController and IsMultipathingDevice are already set when the
		/// later handlers and SetEnabledState read them.
		/// </summary>
		private void ShowDeviceType(ESeriesDeviceScanner eSeriesDeviceScanner)
		{
			context.Post(delegate(object a)
			{
				stateDualController = eSeriesDeviceScanner.IsDualController;
				IsMultipathingDevice = eSeriesDeviceScanner.IsMultipathingDevice;
				tbEseriesType.Text = eSeriesDeviceScanner.ESeriesTypeGuiName;
			}, null);
		}

		/// <summary>
		/// For the alternate controller, fills ports 21 and 22 and refills the management-address
		/// combo, selecting its first entry. Otherwise fills ports 11 and 12 and leaves the combo
		/// untouched. Each port also updates its channel property, its backup flag and its label.
		/// </summary>
		private void ShowControllerInfo(List<string> managementIps, string iscsiIp1, string iscsiIp2, int iscsiIp1ChannelNumber, int iscsiIp2ChannelNumber, bool isIscsiIp1Backup, bool isIscsiIp2Backup, bool alternateController)
		{
			context.Post(delegate(object a)
			{
				if (alternateController)
				{
					tbIscsiPort21.Text = iscsiIp1;
					ChannelNb21 = iscsiIp1ChannelNumber;
					IsIscsi21Backup = isIscsiIp1Backup;
					AdaptChannelLabelText(channel21Label, channel21LabelText, iscsiIp1ChannelNumber, isIscsiIp1Backup);
					tbIscsiPort22.Text = iscsiIp2;
					ChannelNb22 = iscsiIp2ChannelNumber;
					IsIscsi22Backup = isIscsiIp2Backup;
					AdaptChannelLabelText(channel22Label, channel22LabelText, iscsiIp2ChannelNumber, isIscsiIp2Backup);
					cbManagementAddress2.Items.Clear();
					foreach (string item in managementIps)
					{
						cbManagementAddress2.Items.Add(item);
					}
					if (cbManagementAddress2.Items.Count > 0)
					{
						cbManagementAddress2.SelectedIndex = 0;
						return;
					}
				}
				else
				{
					tbIscsiPort11.Text = iscsiIp1;
					ChannelNb11 = iscsiIp1ChannelNumber;
					IsIscsi11Backup = isIscsiIp1Backup;
					AdaptChannelLabelText(channel11Label, channel11LabelText, iscsiIp1ChannelNumber, isIscsiIp1Backup);
					tbIscsiPort12.Text = iscsiIp2;
					ChannelNb12 = iscsiIp2ChannelNumber;
					IsIscsi12Backup = isIscsiIp2Backup;
					AdaptChannelLabelText(channel12Label, channel12LabelText, iscsiIp2ChannelNumber, isIscsiIp2Backup);
				}
			}, null);
		}

		/// <summary>
		/// Limits which characters the name and password boxes accept, using the
		/// forbidden-character sets from DeviceTreeValidationProvider.
		/// </summary>
		private void OnFormLoading(object sender, EventArgs e)
		{
			TextBoxHelper.SetInvalidCharacters(tbName, DeviceTreeValidationProvider.ForbiddenCharacters, DeviceTreeValidationProvider.ForbiddenCharactersMessage, AllowedCharSet.LettersAndNumbers);
			TextBoxHelper.SetInvalidCharacters(tbPassword, DeviceTreeValidationProvider.ForbiddenIscsiPasswordCharacters, DeviceTreeValidationProvider.ForbiddenIscsiPasswordCharactersMessage, AllowedCharSet.OnlyLetters);
		}

		/// <summary>
		/// Example: with defaultLabelText "A", channelId 2 and isBackupAddress true, the label
		/// becomes "A 2 " followed by the BackupChannel resource text. A channelId of 0 or less
		/// restores plain "A".
		/// </summary>
		private void AdaptChannelLabelText(Label label, string defaultLabelText, int channelId, bool isBackupAddress)
		{
			if (channelId > 0)
			{
				label.Text = string.Format("{0} {1}{2}", defaultLabelText, channelId, (isBackupAddress ? (" " + IscsiResource.BackupChannel) : string.Empty));
				return;
			}
			label.Text = string.Format("{0}", defaultLabelText);
		}

		/// <summary>
		/// Disposes the designer container, which owns progressTimer, before the base form disposes
		/// its controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddNetAppEseries));
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnConnect = new System.Windows.Forms.Button();
			this.gbConnection = new System.Windows.Forms.GroupBox();
			this.tbPassword = new System.Windows.Forms.TextBox();
			this.tbManagementAddress1 = new System.Windows.Forms.TextBox();
			this.tbName = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.gbController = new System.Windows.Forms.GroupBox();
			this.tbIscsiPort12 = new System.Windows.Forms.TextBox();
			this.tbIscsiPort11 = new System.Windows.Forms.TextBox();
			this.channel12Label = new System.Windows.Forms.Label();
			this.tbEseriesType = new System.Windows.Forms.TextBox();
			this.channel11Label = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.gb2ndController = new System.Windows.Forms.GroupBox();
			this.tbIscsiPort22 = new System.Windows.Forms.TextBox();
			this.tbIscsiPort21 = new System.Windows.Forms.TextBox();
			this.channel22Label = new System.Windows.Forms.Label();
			this.cbManagementAddress2 = new System.Windows.Forms.ComboBox();
			this.channel21Label = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.lbStatus = new System.Windows.Forms.Label();
			this.progressbar = new System.Windows.Forms.ProgressBar();
			this.progressTimer = new System.Windows.Forms.Timer(this.components);
			this.gbConnection.SuspendLayout();
			this.gbController.SuspendLayout();
			this.gb2ndController.SuspendLayout();
			base.SuspendLayout();
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(OnCancelClick);
			resources.ApplyResources(this.btnOk, "btnOk");
			this.btnOk.Name = "btnOk";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(OnOkClick);
			resources.ApplyResources(this.btnConnect, "btnConnect");
			this.btnConnect.Name = "btnConnect";
			this.btnConnect.UseVisualStyleBackColor = true;
			this.btnConnect.Click += new System.EventHandler(OnConnectClick);
			resources.ApplyResources(this.gbConnection, "gbConnection");
			this.gbConnection.Controls.Add(this.tbPassword);
			this.gbConnection.Controls.Add(this.tbManagementAddress1);
			this.gbConnection.Controls.Add(this.tbName);
			this.gbConnection.Controls.Add(this.label4);
			this.gbConnection.Controls.Add(this.label3);
			this.gbConnection.Controls.Add(this.label2);
			this.gbConnection.Name = "gbConnection";
			this.gbConnection.TabStop = false;
			resources.ApplyResources(this.tbPassword, "tbPassword");
			this.tbPassword.Name = "tbPassword";
			this.tbPassword.UseSystemPasswordChar = true;
			resources.ApplyResources(this.tbManagementAddress1, "tbManagementAddress1");
			this.tbManagementAddress1.Name = "tbManagementAddress1";
			this.tbManagementAddress1.TextChanged += new System.EventHandler(OnTextChanged);
			resources.ApplyResources(this.tbName, "tbName");
			this.tbName.Name = "tbName";
			this.tbName.ReadOnly = true;
			this.tbName.TabStop = false;
			this.tbName.TextChanged += new System.EventHandler(OnTextChanged);
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			resources.ApplyResources(this.gbController, "gbController");
			this.gbController.Controls.Add(this.tbIscsiPort12);
			this.gbController.Controls.Add(this.tbIscsiPort11);
			this.gbController.Controls.Add(this.channel12Label);
			this.gbController.Controls.Add(this.tbEseriesType);
			this.gbController.Controls.Add(this.channel11Label);
			this.gbController.Controls.Add(this.label5);
			this.gbController.Name = "gbController";
			this.gbController.TabStop = false;
			resources.ApplyResources(this.tbIscsiPort12, "tbIscsiPort12");
			this.tbIscsiPort12.Name = "tbIscsiPort12";
			this.tbIscsiPort12.ReadOnly = true;
			resources.ApplyResources(this.tbIscsiPort11, "tbIscsiPort11");
			this.tbIscsiPort11.Name = "tbIscsiPort11";
			this.tbIscsiPort11.ReadOnly = true;
			resources.ApplyResources(this.channel12Label, "channel12Label");
			this.channel12Label.Name = "channel12Label";
			resources.ApplyResources(this.tbEseriesType, "tbEseriesType");
			this.tbEseriesType.Name = "tbEseriesType";
			this.tbEseriesType.ReadOnly = true;
			resources.ApplyResources(this.channel11Label, "channel11Label");
			this.channel11Label.Name = "channel11Label";
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			resources.ApplyResources(this.gb2ndController, "gb2ndController");
			this.gb2ndController.Controls.Add(this.tbIscsiPort22);
			this.gb2ndController.Controls.Add(this.tbIscsiPort21);
			this.gb2ndController.Controls.Add(this.channel22Label);
			this.gb2ndController.Controls.Add(this.cbManagementAddress2);
			this.gb2ndController.Controls.Add(this.channel21Label);
			this.gb2ndController.Controls.Add(this.label1);
			this.gb2ndController.Name = "gb2ndController";
			this.gb2ndController.TabStop = false;
			resources.ApplyResources(this.tbIscsiPort22, "tbIscsiPort22");
			this.tbIscsiPort22.Name = "tbIscsiPort22";
			this.tbIscsiPort22.ReadOnly = true;
			resources.ApplyResources(this.tbIscsiPort21, "tbIscsiPort21");
			this.tbIscsiPort21.Name = "tbIscsiPort21";
			this.tbIscsiPort21.ReadOnly = true;
			resources.ApplyResources(this.channel22Label, "channel22Label");
			this.channel22Label.Name = "channel22Label";
			resources.ApplyResources(this.cbManagementAddress2, "cbManagementAddress2");
			this.cbManagementAddress2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbManagementAddress2.FormattingEnabled = true;
			this.cbManagementAddress2.Name = "cbManagementAddress2";
			resources.ApplyResources(this.channel21Label, "channel21Label");
			this.channel21Label.Name = "channel21Label";
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			resources.ApplyResources(this.lbStatus, "lbStatus");
			this.lbStatus.Name = "lbStatus";
			resources.ApplyResources(this.progressbar, "progressbar");
			this.progressbar.Name = "progressbar";
			this.progressTimer.Interval = 500;
			this.progressTimer.Tick += new System.EventHandler(OnProgressTimerTick);
			base.AcceptButton = this.btnOk;
			resources.ApplyResources(this, "$this");
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.CancelButton = this.btnCancel;
			base.Controls.Add(this.progressbar);
			base.Controls.Add(this.lbStatus);
			base.Controls.Add(this.gb2ndController);
			base.Controls.Add(this.gbController);
			base.Controls.Add(this.gbConnection);
			base.Controls.Add(this.btnConnect);
			base.Controls.Add(this.btnOk);
			base.Controls.Add(this.btnCancel);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "AddNetAppEseries";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.Load += new System.EventHandler(OnFormLoading);
			this.gbConnection.ResumeLayout(false);
			this.gbConnection.PerformLayout();
			this.gbController.ResumeLayout(false);
			this.gbController.PerformLayout();
			this.gb2ndController.ResumeLayout(false);
			this.gb2ndController.PerformLayout();
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Start means no valid management address. AbleToConnect means one is valid, so Connect is
		/// enabled. After a scan the state becomes Connected or ConnectError.
		/// </summary>
		private enum State
		{
			Start,
			AbleToConnect,
			Connected,
			ConnectError
		}
	}
}
