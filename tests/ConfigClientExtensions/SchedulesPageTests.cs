/*
 * Provides two shared doubles and the schedules page tests that use them. NoRestrictions answers
 * every area and permission query without restricting anything and returns menus unchanged.
 * StoringAccess is a transparent proxy for IObjectRepositoryAccess: it persists the broker's
 * transaction on any call named Commit and picks each call's return value from the declared return
 * type alone. SchedulesPageTests fills a file with the schedule package, the default recording
 * schedules and one task schedule, runs the schedules extension through ExtensionPage.Run, and
 * drives the page's trees and grid by invoking their protected event methods through reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Windows.Forms;
using Ixdalin.Controls.Toolkit;
using Ixdalin.IoCServiceProvider;
using Ixdalin.RuntimeExtension;
using Ixdalin.Vms.Config.Core;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;
using Ixdalin.Vms.Shared.ScheduleManager.GUI;
using ObjectRepository;
using ObjectRepository.Packages;
using ObjectRepository.Packages.RecordingSettings;
using ObjectRepository.Packages.Schedules;
using ObjectRepository.Storage;
using ObjectRepository.Storage.FileStorage;
using ObjectRepository.Vms;
using Xunit;

namespace Ixdalin.Tests.ConfigClientExtensions
{
    /// <summary>Permissions that restrict no area (the config client's permission services are not in the build).</summary>
    public class NoRestrictions : IAreaService, IPermissionsService
    {
        public void SetArea(Control control, AreasEnum area) { }
        /// <summary>
        /// Every control reports AreasEnum.NONE, and the ControlsAdded accessors discard handlers,
        /// so no subscriber is ever called.
        /// </summary>
        public AreasEnum GetArea(Control c) => AreasEnum.NONE;
        public event EventHandler<ControlEventArgs> ControlsAdded { add { } remove { } }
        public bool IsRestricted(AreasEnum area) => false;
        public void RestrictMenu(AreasEnum area, Menu menu) { }
        public MenuProvider Decorate(AreasEnum area, MenuProvider menuProvider) => menuProvider;
        public MenuProvider2 Decorate(AreasEnum area, MenuProvider2 menuProvider) => menuProvider;
        public IGridContextMenuBuilder Decorate(AreasEnum area, IGridContextMenuBuilder builder) => builder;
    }

    /// <summary>The repository access of a logged-on client: the test's broker, its file as the server, a commit stores the changes.</summary>
    internal class StoringAccess : RealProxy
    {
        private readonly ObjectBroker broker;
        private readonly StorageManager storage;

        public StoringAccess(ObjectBroker broker, StorageManager storage) : base(typeof(IObjectRepositoryAccess))
        {
            this.broker = broker;
            this.storage = storage;
        }

        /// <summary>
        /// Arguments are ignored; the answer depends only on the method name and return type.
        /// Example: a method returning ObjectBroker, or one declared as returning object, gets the
        /// broker, because the broker test comes first. A StorageManager return gets the storage, a
        /// bool gets false, and void or any unrelated reference type gets null.
        /// </summary>
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (MethodInfo)call.MethodBase;
            // Commit is matched by name only, so every overload persists the current transaction;
            // the call then still falls through to build a return value.
            if (method.Name == "Commit")
            {
                broker.Transaction.Persist();
            }
            object result = method.ReturnType.IsInstanceOfType(broker) ? broker : method.ReturnType.IsInstanceOfType(storage) ? storage
                : method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
            // The reply carries only the result and the caller's call context, with a null
            // out-argument array and a count of zero.
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }

    /// <summary>
    /// The schedules page (124) as P4 loads it: its extension named in a plug-in list and loaded by the host's plug-in
    /// loader publishes the page; the configuration is the test's file with the packages' default schedules.
    /// </summary>
    public class SchedulesPageTests
    {
        [Fact]
        public void An_hour_given_to_the_selected_recording_schedule_is_saved_and_taken_from_the_other()
        {
            RunOnPage((page, broker) =>
            {
                // Selects the second node of the recording tree; the assertion below expects the
                // schedule table then to show the schedule whose OrderBy is 1.
                var recordingTree = ControlTree.Descendants(page).OfType<Infragistics.Win.UltraWinTree.UltraTree>().Single(t => t.Name == "recordingScheduleTree");
                recordingTree.Nodes[1].Selected = true;
                // The test reads the last ScheduleTabCtrl among the page's descendants and the
                // single grid inside it.
                var table = ControlTree.Descendants(page).OfType<ScheduleTabCtrl>().Last();
                var grid = ControlTree.Descendants(table).OfType<DataGridView>().Single();
                Assert.Equal(1, table.Schedule.OrderBy);
                // OnCellClick is protected, so it is invoked by reflection for column 10, row 0,
                // as a click in that cell; the cell must then take the selected schedule's display
                // colour.
                typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.NonPublic | BindingFlags.Instance)
                                    .Invoke(grid, new object[] { new DataGridViewCellEventArgs(10, 0) });
                Assert.Equal(table.Schedule.DisplayColor, grid.Rows[0].Cells[10].Style.BackColor);
                // OnAccept is non-public on ConfigurationControl and is reached by reflection;
                // check then reads only what reached the reopened file.
                typeof(ConfigurationControl).GetMethod("OnAccept", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, null);
            }, saved =>
            {
                // A schedule holds Monday 10:00 when one of its days starts at or before 10:00 and
                // either ends after it or has an EndTime of zero. Example: a day from 8:00 to zero
                // holds the hour, and one from 8:00 to 10:00 does not.
                var holders = saved[typeof(RecordingScheduleDataObject)].Cast<RecordingScheduleDataObject>()
                    .Where(s => s.ScheduledDays.Any(d => d.DayOfWeek == DayOfWeek.Monday && d.StartTime <= TimeSpan.FromHours(10)
                                                         && (d.EndTime == TimeSpan.Zero || d.EndTime > TimeSpan.FromHours(10))));
                // Only the schedule with OrderBy 1 may hold the hour, so the click must also have
                // removed it from every other schedule.
                Assert.Equal(new[] { 1 }, holders.Select(s => s.OrderBy));
            });
        }

        [Fact]
        public void A_task_schedule_is_not_renamed_to_the_name_of_another_schedule()
        {
            RunOnPage((page, broker) =>
            {
                var taskTree = ControlTree.Descendants(page).OfType<Infragistics.Win.UltraWinTree.UltraTree>().Single(t => t.Name == "taskScheduleTree");
                var view = ControlTree.Descendants(taskTree).OfType<TreeView>().Single();
                // The single task schedule that is not the default always schedule is the one Run
                // adds with DisplayName Task.
                var task = broker[typeof(TaskScheduleDataObject)].Cast<TaskScheduleDataObject>().Single(s => !(s is DefaultAlwaysScheduleDataObject));
                string recordingName = broker[typeof(RecordingScheduleDataObject)].Cast<ScheduleDataObject>().First().DisplayName;
                // Each idle cycle closes every open form whose type is not exactly Form. A message
                // raised by the rename is closed, while the plain host form from ExtensionPage
                // stays open.
                EventHandler closeMessage = (s, e) => { foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.GetType() != typeof(Form)).ToList()) form.Close(); };
                Application.Idle += closeMessage;
                // Invoking the protected OnAfterLabelEdit with the first recording schedule's name
                // acts as the user finishing a label edit of the first task node.
                typeof(TreeView).GetMethod("OnAfterLabelEdit", BindingFlags.NonPublic | BindingFlags.Instance)
                                .Invoke(view, new object[] { new NodeLabelEditEventArgs(view.Nodes[0], recordingName) });
                // Unsubscribed right away, so later idle cycles on this thread do not close forms.
                Application.Idle -= closeMessage;
                Assert.Equal("Task", task.DisplayName);
                Assert.Equal("Task", taskTree.Nodes[0].Text);
            }, saved => { });
        }

        private static void RunOnPage(Action<ConfigurationControl, ObjectBroker> act, Action<ObjectBroker> check)
        {
            Sta.Run(() => Run(act, check));
        }

        private static void Run(Action<ConfigurationControl, ObjectBroker> act, Action<ObjectBroker> check)
        {
            ExtensionPage.Run("Ixdalin.Vms.Config.Schedules.dll", "SchedulesPage", new[] { "FilterFactory", "FilterTextBoxRecentList" }, broker =>
            {
                new SchedulePackage().Install(broker);
                RecordingSettingsPackage.CreateDefaultRecordingSchedules(broker);
                // Added beside the package defaults; the rename test relies on it being the only
                // task schedule that is not DefaultAlwaysScheduleDataObject.
                broker.Add(new TaskScheduleDataObject { DisplayName = "Task", OrderBy = 1 });
            }, act, check);
        }
    }
}
