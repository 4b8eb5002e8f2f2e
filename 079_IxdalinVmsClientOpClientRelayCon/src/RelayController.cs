/*
 * Switches relays and reports their on/off state for the operator client. Toggle, on and off
 * requests are queued to the thread pool, and each worker ends in SwitchRelayAndWriteToLogbook,
 * which sends the new Digital state through the device state client, records a successful switch
 * in the logbook and shows a message box on failure. GetRelayState reads the local object state
 * table instead of the server and combines a relay's Digital and Connection entries into one value
 * for display. The state table and both clients are set once in the constructor and never
 * replaced.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Ixdalin.HostApplication.GuiHost;
using Ixdalin.Utilities;
using Ixdalin.Vms.Frontend.OpClient.ObjectStateTable;
using Ixdalin.Vms.Frontend.OpClient.Wcf;
using Ixdalin.Vms.Shared.LogbookWriter;
using Ixdalin.Vms.Shared.WebServices.Contracts.EventsAndStates;

using log4net;

using ObjectRepository.Packages.Vms;

namespace Ixdalin.Vms.Client.OpClient.RelayController
{
	internal class RelayController
	{
		/// <summary>
		/// Parameterless delegate that wraps ErrorHandlerImpl so it can be passed to
		/// GuiHost.Invoke.
		/// </summary>
		private delegate void ErrorHandler();

		private static readonly ILog Logger = LogManager.GetLogger(typeof(RelayController));

		private readonly IDeviceStateControllerClient deviceStateControllerClient;
		private readonly ILogbookWriter logbookWriter;

		private IObjectStateTable ObjectStateTable
		{
			get;
		}

		public RelayController(IObjectStateTable stateTable, IDeviceStateControllerClient deviceStateControllerClient, ILogbookWriter logbookWriter)
		{
			ObjectStateTable = stateTable;
			this.deviceStateControllerClient = deviceStateControllerClient;
			this.logbookWriter = logbookWriter;
		}

		internal void ToggleRelay(RelayDataObject relay)
		{
			// Returns at once, so the caller gets no result and sees no exception from the worker.
			ThreadPool.QueueUserWorkItem(ThreadToggleRelay, relay);
		}

		private void ThreadToggleRelay(object relay)
		{
			var relayDataObject = (RelayDataObject)relay;

			// Asks the device state client for the relay's current Digital state rather than
			// reading the local table. The filter keeps only OnOffState values and the projection
			// reads their Value.
			var currentState = this.deviceStateControllerClient.GetCurrentState<OnOffStateValue>(
				new InstanceId(relayDataObject.Id, relayDataObject.ServerId),
				StateEventType.Digital,
				state => ((OnOffState)state.StateValue).Value,
				state => state.StateValue is OnOffState);

			// Only a known On or Off can be inverted. Any other value, for example Unknown, is
			// logged and the relay is left untouched.
			if (currentState != OnOffStateValue.On && currentState != OnOffStateValue.Off)
			{
				Logger.InfoFormat("Cannot toggle relay \"{0}\" because the current state of the relay is {1}.", relayDataObject.DisplayName, currentState);
				return;
			}

			// Past the guard, exactly one branch runs and switches the relay to the opposite
			// state.
			try
			{
				if (currentState == OnOffStateValue.On)
				{
					this.SwitchRelayAndWriteToLogbook(relayDataObject, OnOffStateValue.Off);
				}
				else if (currentState == OnOffStateValue.Off)
				{
					this.SwitchRelayAndWriteToLogbook(relayDataObject, OnOffStateValue.On);
				}
			}
			catch (Exception ex)
			{
				// Catches what SwitchRelayAndWriteToLogbook lets escape, such as exceptions it
				// rethrows as critical. These are logged and end in the message box instead of
				// leaving the pool thread.
				var message = string.Format("Failed to toggle relay \"{0}\" (current relay state: {1}).", relayDataObject.DisplayName, currentState);
				Logger.Warn(message, ex);
				GuiHost.Invoke(new ErrorHandler(ErrorHandlerImpl));
			}
		}

		/// <summary>
		/// The same no-access text is shown for refused switches and for exceptions.
		/// </summary>
		private static void ErrorHandlerImpl()
		{
			AutoClearMessageBox.ShowOkOnly(Resources.IDS_NOACCESS_MESSAGEBOX);
		}

		/// <summary>
		/// Example: Digital=On with Connection=Reconnecting yields Unknown. Digital=On with
		/// Connection=NotAuthorized yields NotAuthorized. Digital=Off with no Connection entry
		/// stays Off. No entries at all yields Unknown.
		/// </summary>
		internal OnOffStateValue GetRelayState(RelayDataObject relay)
		{
			var state = OnOffStateValue.Unknown;
			var connectionState = ConnectionStateValue.Disconnected;
			// The seen flags stop the Disconnected default from forcing Unknown when the table has
			// no Connection entry.
			var hasSeenOnOffState = false;
			var hasSeenConnectionState = false;

			var stateInfos = this.ObjectStateTable[new InstanceId(relay.Id, relay.ServerId)];

			if (stateInfos == null)
			{
				if (Logger.IsDebugEnabled)
				{
					Logger.DebugFormat("ObjectStateTable does not contain any StateInfo-objects for relay \"{0}\". Returning OnOffStateValue.Unknown.", relay.DisplayName);
				}

				return state;
			}

			// An entry counts only when its name equals the enum member name and both its declared
			// type and its runtime value type match.
			var onOffState = StateEventType.Digital.ToString();
			var connState = StateEventType.Connection.ToString();

			var stateInfoCount = 0;
			var stringBuilder = new StringBuilder();

			// If several entries match, the last one enumerated wins.
			foreach (var stateInfo in stateInfos)
			{
				stateInfoCount++;

				// The entry list for the debug message is built only while debug logging is
				// enabled.
				if (Logger.IsDebugEnabled)
				{
					if (stateInfoCount > 1)
					{
						stringBuilder.Append(", ");
					}

					stringBuilder.AppendFormat("{0}={1}", stateInfo.StateName, stateInfo.StateValue);
				}

				if (stateInfo.StateType == typeof(OnOffStateValue) && stateInfo.StateName == onOffState && stateInfo.StateValue is OnOffStateValue)
				{
					state = (OnOffStateValue)stateInfo.StateValue;
					hasSeenOnOffState = true;
				}

				if (stateInfo.StateType == typeof(ConnectionStateValue) && stateInfo.StateName == connState && stateInfo.StateValue is ConnectionStateValue)
				{
					connectionState = (ConnectionStateValue)stateInfo.StateValue;
					hasSeenConnectionState = true;
				}
			}

			if (Logger.IsDebugEnabled)
			{
				Logger.DebugFormat("ObjectStateTable contains {0} StateInfos for relay \"{1}\": ({2})", stateInfoCount, relay.DisplayName, stringBuilder);
			}

			// Overrides apply only when both entries were found and the state is a known On or
			// Off. Other connection states leave the value as read.
			if (hasSeenOnOffState && hasSeenConnectionState)
			{
				if (state == OnOffStateValue.On || state == OnOffStateValue.Off)
				{
					if (connectionState == ConnectionStateValue.Disconnected || connectionState == ConnectionStateValue.Reconnecting)
					{
						if (Logger.IsDebugEnabled)
						{
							Logger.DebugFormat("Forcing OnOffState of relay \"{0}\" to Unknown because its ConnectionState is {1}. (OnOffState in ObjectTable: {2})", relay.DisplayName, connectionState, state);
						}

						state = OnOffStateValue.Unknown;
					}
					else if (connectionState == ConnectionStateValue.NotAuthorized)
					{
						if (Logger.IsDebugEnabled)
						{
							Logger.DebugFormat("Forcing OnOffState of relay \"{0}\" to Error because its ConnectionState is NotAuthorized. (OnOffState in ObjectTable: {1})", relay.DisplayName, state);
						}

						state = OnOffStateValue.NotAuthorized;
					}
				}
			}

			return state;
		}

		internal void TurnRelayOn(RelayDataObject relay)
		{
			ThreadPool.QueueUserWorkItem(ThreadTurnRelayOn, relay);
		}

		private void ThreadTurnRelayOn(object relay)
		{
			this.SwitchRelayAndWriteToLogbook((RelayDataObject)relay, OnOffStateValue.On);
		}

		internal void TurnRelayOff(RelayDataObject relay)
		{
			ThreadPool.QueueUserWorkItem(ThreadTurnRelayOff, relay);
		}

		private void ThreadTurnRelayOff(object relay)
		{
			this.SwitchRelayAndWriteToLogbook((RelayDataObject)relay, OnOffStateValue.Off);
		}

		private void SwitchRelayAndWriteToLogbook(RelayDataObject relayDataObject, OnOffStateValue relayState)
		{
			try
			{
				var serverId = relayDataObject.ServerId;
				var instanceId = new InstanceId(relayDataObject.Id, serverId);

                // The factory wraps the target value in a Digital TypedState holding an
                // OnOffState. A false result means the switch was not carried out.
                var success = this.deviceStateControllerClient.SetDeviceState(instanceId, relayState, state => new TypedState
				{
					StateType = StateEventType.Digital,
					StateValue = new OnOffState { Value = state }
				});

                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("The attempt to switch relay \"" + relayDataObject.DisplayName + "\" to new state " + $"{relayState} {(success ? "succeeded" : "failed")} (Relay-Id: {relayDataObject.Id} Server-Id: {serverId}).");
                }

				if (success)
				{
					var relayItem = new RelayItem(relayDataObject.ServerId, relayDataObject.Id);

					// Off is logged as RelayOpen and On as RelayClose. Any other target value
					// writes no logbook entry.
					if (relayState == OnOffStateValue.Off)
					{
						this.logbookWriter.RelayOpen(relayItem);
					}
					else if (relayState == OnOffStateValue.On)
					{
						this.logbookWriter.RelayClose(relayItem);
					}
				}
				else
				{
					// A refused switch shows the same message box as an exception.
					GuiHost.Invoke(new ErrorHandler(ErrorHandlerImpl));
				}
			}
			catch (Exception ex)
			{
				var message = string.Format("The attempt to switch the relay \"{0}\" to new state {1} failed with an exception.", relayDataObject.DisplayName, relayState);
				Logger.Warn(message, ex);

				// Critical exceptions propagate after logging, and all others end in the message
				// box. When the call comes from TurnRelayOn or TurnRelayOff, nothing above catches
				// them on the pool thread.
				if (ExceptionHandler.IsCritical(ex))
                {
                    throw;
                }

				GuiHost.Invoke(new ErrorHandler(ErrorHandlerImpl));
			}
		}
    }
}
