/*
 * Builds one event configuration control and one alarm configuration control as static instances
 * and returns them to the base class from RegisterConfigControls. The host calls Entry, which
 * creates a fresh EntryPoint and passes the message on to the inherited ProcessEntryPoint. On
 * load, a command named "OptionsAfterExecuteOk" is registered that refreshes both controls in
 * turn.
 */
using Ixdalin.Vms.Config.Core;

namespace Ixdalin.Vms.Config.AlarmConfiguration
{
    using System;
    using System.Collections.Generic;

    using Ixdalin.HostApplication.Api;
    using Ixdalin.HostApplication.GuiHost;
    using Ixdalin.RuntimeExtension;
    using Ixdalin.RuntimeExtension.Attributes;

    // This EntryPoint creates the alarm configuration user control and publishes it in the configuration application.
    internal class EntryPoint : Ixdalin.Vms.Config.Core.EntryPoint
    {
        /// <summary>
        /// Static, so both controls are created once and shared by every EntryPoint that Entry
        /// creates.
        /// </summary>
        private static EventConfigCtrl eventCtrl = new EventConfigCtrl();

        internal static AlarmConfigCtrl alarmCtrl = new AlarmConfigCtrl();

        private EntryPoint()
        {
        }

        [RxEntryPoint]
        public static bool Entry(Message msg, object data)
        {
            // A new instance is made per call; lasting state lives only in the static controls.
            EntryPoint ep = new EntryPoint();
            return ep.ProcessEntryPoint(msg, data);
        }
        
        protected override ConfigurationControl[] RegisterConfigControls()
        {
            ConfigurationControl[] ctrls =
                {
                    eventCtrl, 
                    alarmCtrl
                };
            return ctrls;
        }

        protected override bool OnLoad(object data)
        {
            // The map event state is reloaded first, then the blink column state, in array order;
            // this runs before base.OnLoad.
            GuiHost.CommandMgr.RegisterCommand(new ActionCommand(new Action[] { eventCtrl.ReloadEventStateOnMapModel, alarmCtrl.UpdateBlinkColumnActivationState }, "OptionsAfterExecuteOk"));

            base.OnLoad(data);

            return true;
        }

        protected override bool OnUnload(object data)
        {
            // Returns true without unregistering the command added in OnLoad.
            return true;
        }

        private class ActionCommand : ICommand
        {
            #region Fields

            private readonly IEnumerable<Action> actionsToExecute;
            private string name;

            #endregion

            #region Constructors and Destructors

            internal ActionCommand(IEnumerable<Action> actionsToExecute, string name)
            {
                // Copying enumerates the sequence once, so later changes to the caller's
                // collection have no effect; a null argument makes the List constructor throw
                // ArgumentNullException.
                this.actionsToExecute = new List<Action>(actionsToExecute);
                this.name = name;
            }

            #endregion

            public void Execute()
            {
                // An exception from one action stops the remaining actions from running.
                foreach (Action executeAction in this.actionsToExecute)
                {
                    executeAction();
                }
            }

            public string Name
            {
                get
                {
                    return this.name;
                }
            }
        }
    }
}
