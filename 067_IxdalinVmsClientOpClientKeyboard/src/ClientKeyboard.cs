/*
 * Builds and tears down the serial workstation keyboard for the client. The constructor opens the
 * port and wraps it in an IntuiWorkstationKeyboard. It then wires the joystick and soft-key
 * controllers to one shared monitor selection and registers two fixed pages and the logical tree
 * page. If the port cannot be opened, it stops after that first step and leaves the other fields
 * null. Dispose sends the exit-terminal-mode message while the port is open, then leaves the
 * selection mode and disposes the keyboard.
 */
using System;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.HostApplication.GuiHost;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.Client.OpClient.UserOptions;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using Ixdalin.Vms.Shared.Keyboard;
using Ixdalin.Vms.Shared.Keyboard.DisplayGraphic;
using Ixdalin.Vms.Shared.Keyboard.Services;
using Ixdalin.Vms.Shared.Keyboard.IntuiKeyboard;
using Ixdalin.Vms.Shared.Keyboard.IntuiKeyboard.Workstation;
using Ixdalin.Vms.Frontend.OpClient.Communication;
using log4net;
using Ixdalin.Vms.OpClient.Keyboard.LogicalTreeMode.Mode;
using Ixdalin.Vms.Client.Shared.PtzController;
using Ixdalin.Vms.Shared.Dome.Services;
using Ixdalin.Vms.Shared.AnalogMonitor.Services;
using Ixdalin.Vms.Frontend.Shared.StructuralTree;
using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Client.OpClient.Keyboard
{
	public sealed class ClientKeyboard : IDisposable
	{
		private static readonly ILog Logger
			= LogManager.GetLogger(typeof(ClientKeyboard));

		private readonly IKeyboard keyboard;
		private readonly WorkstationSerialPort kbConnection;
		private readonly IMonitorSelectionMode monitorSelectionMode;

		public ClientKeyboard(SerialPortDataObject serialPort, IMultisiteStatusProvider multisiteStatusProvider, INonGraphicalUserOptions userOptions, ICentralServerManager centralServerManager)
		{
			kbConnection = OpenSerialPort(serialPort);
			// On failure, OpenSerialPort has already scheduled the warning to the user; keyboard
			// and monitorSelectionMode stay null, and Dispose checks for that.
			if (kbConnection == null)
				return;

			IntuiWorkstationKeyboard tmpKeyboard =IntuiWorkstationKeyboard.Create(kbConnection);
			keyboard = tmpKeyboard;
			// The same TriggerKeyboardActivity handler is passed for both callbacks.
			tmpKeyboard.AttachToMessageLoop(centralServerManager.TriggerKeyboardActivity,
				centralServerManager.TriggerKeyboardActivity);

			JoystickModeController joystickModeController =
				new JoystickModeController(keyboard);

			IAnalogMonitorService analogMonitorService = ServiceProvider.GetObject<IAnalogMonitorService>();
			ICameraDiscoveryService cameraDiscoveryService = ServiceProvider.GetObject<ICameraDiscoveryService>();
			// Let the monitor selection modes handle the number keys and joystick movements.
			var analogSelectionMode = multisiteStatusProvider.IsMultisiteEnabled ? null :
				new AnalogMonitorSelection(keyboard, joystickModeController, ServiceProvider.GetObject<PTZHandlerDispatcher>(), analogMonitorService, cameraDiscoveryService);

			monitorSelectionMode = new CameoSelection(keyboard,
				joystickModeController, multisiteStatusProvider.IsMultisiteEnabled, userOptions);

			// The three joystick modes and both fixed pages get this one provider, so they act on
			// the same selection.
			IMonitorSelectionProvider selection =
				new MonitorSelectionProvider(keyboard, analogSelectionMode, monitorSelectionMode);

			// The monitor selection modes allow zooming.
			joystickModeController.SelectionMode = new CameoSelectionMode(selection, joystickModeController);

			joystickModeController.PtzMode = new PtzMode(keyboard, selection);

			joystickModeController.JogShuttleMode = new JogShuttleModeHandler(selection);

			// Enter initial joystick mode.
			joystickModeController.EnterSelectionMode();

			// Create soft key modes.
			SoftKeyModeController softKeyModeController = new SoftKeyModeController(keyboard);

			var isMultisiteEnabled = multisiteStatusProvider.IsMultisiteEnabled;

            //Initialze all modes
			softKeyModeController.AddMode(new ClientFixedMode1(
											keyboard,
											keyboard.SoftKeyDisplay,
											selection,
											softKeyModeController,
											joystickModeController,
											isMultisiteEnabled,
											centralServerManager));

			softKeyModeController.AddMode(new ClientFixedMode2(
											keyboard,
											keyboard.SoftKeyDisplay,
											selection,
											softKeyModeController,
											joystickModeController,
											isMultisiteEnabled,
											centralServerManager));

			var actionProviderServiceFactory = ServiceProvider.GetObject<IActionProviderServiceFactory>();
			var selectionNodeFeedbackConsumer = new NullSelectionNodeFeedbackConsumer();
			var drawingContext = new AlphaNumericDisplayDrawingContext(keyboard.GraphicPrimitives);
			var logicalTreeNodeAccessor = ServiceProvider.GetObject<ILogicalTreeNodeAccessor>();
			var displayNameProviderService = ServiceProvider.GetObject<IDisplayNameProviderService>();
			var context = keyboard;
			var multisite = multisiteStatusProvider;

			// This page gets no selection provider; it works from the tree accessors and draws
			// through the alphanumeric drawing context built above.
			LogicalTreeKeyboardMode logicalTreeMode = new LogicalTreeKeyboardMode(actionProviderServiceFactory,
				selectionNodeFeedbackConsumer, softKeyModeController, drawingContext, logicalTreeNodeAccessor,
				displayNameProviderService, context, multisite);

			softKeyModeController.AddMode(logicalTreeMode);

			Logger.Info("ClientKeyboard started");
		}

		/// <summary>
		/// Returns an opened connection or null. Port numbers are zero-based, so Port 0 becomes
		/// "COM1" and Port 2 becomes "COM3". A null input returns null with no warning; a port that
		/// fails to open is disposed, and the warning is shown later.
		/// </summary>
		public static WorkstationSerialPort OpenSerialPort(SerialPortDataObject serial)
		{
			if (serial == null)
				return null;
			string portName = string.Format("COM{0}", serial.Port + 1);
			WorkstationSerialPort kbConnection = new WorkstationSerialPort(portName);
			if (kbConnection.Open())
				return kbConnection;

			kbConnection.Dispose();

			// The handler is declared before it is assigned so that the lambda can refer to itself
			// and unsubscribe. The warning therefore appears once, when GuiHost.Application raises
			// Started, and not during construction.
			EventHandler onStarted = null;
			onStarted = (sender, e) =>
			{
				GuiHost.Application.Started -= onStarted;
				Ixdalin.HostApplication.GuiHost.MessageBox.BeginInvokeShowExclamation(
					string.Format(Resources.SerialPortOccupied, portName));
			};
			GuiHost.Application.Started += onStarted;

			return null;
		}

		public void Dispose()
		{
			Logger.Info("ClientKeyboard stopping.");
			// Runs first, while the connection may still be open; it does nothing when
			// construction stopped early because the port failed.
			ExitTerminalMode();

			if (monitorSelectionMode != null)
				monitorSelectionMode.Leave();

			if (keyboard != null)
				keyboard.Dispose();
		}

		private void ExitTerminalMode()
		{
			if (kbConnection == null || !kbConnection.IsOpen)
				return;

			// WorkstationSerialPort logs a write failure instead of throwing, so Dispose carries
			// on either way.
			kbConnection.Write(KeyboardMsg.ExitTerminalMode, KeyboardMsg.ExitTerminalMode.Length);
		}
	}
}
