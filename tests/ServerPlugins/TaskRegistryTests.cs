/*
 * Tests the task registry with the Sessions fake serving as both session observer and context
 * accessor. Each task is registered under the session held in Current, lookups are made for the
 * current session, and shutting a session down drops its tasks. The type-added event fires when
 * the first task of a type arrives, and the type-removed event fires when the last session holding
 * that type ends.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Vms.Core.TaskRegistryInterface;
using Ixdalin.Vms.Server;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using Xunit;

namespace Ixdalin.Tests.ServerPlugins
{
    /// <summary>
    /// The task registry of 235: tasks are kept per user session, dropped when the session ends,
    /// and a task type is announced as gone only when no session holds a task of it.
    /// </summary>
    public class TaskRegistryTests
    {
        [Fact]
        public void TaskTypeIsRemovedOnlyWhenTheLastSessionHoldingItEnds()
        {
            var sessions = new Sessions();
            var registry = new TaskRegistry(sessions, sessions);
            ((IStartAware)registry).StartModule(StartContext.Startup);
            var added = new List<Guid>();
            var removed = new List<Guid>();
            registry.TaskTypeAddedToSet += (s, e) => added.Add(e.TaskTypeId);
            registry.TaskTypeRemovedFromSet += (s, e) => removed.Add(e.TaskTypeId);
            var export = new TaskDescriptor(Constants.VideoExportTaskTypeId, Constants.VideoExportTaskTypeName);
            Guid taskA = Guid.NewGuid(), taskB = Guid.NewGuid();

            sessions.Current = "A";
            registry.RegisterTask(taskA, export);
            sessions.Current = "B";
            registry.RegisterTask(taskB, export);
            // Two tasks of the same type from two sessions announce the type only once.
            Assert.Equal(new[] { Constants.VideoExportTaskTypeId }, added);
            Assert.False(registry.IsTaskRegistered(taskA));   // B does not see A's task
            // The count covers every session, not only the current one.
            Assert.Equal(2, registry.GetCountOfEntriesWithTaskType(Constants.VideoExportTaskTypeId));

            sessions.Shutdown("A");
            // B still holds a task of this type, so A ending removes nothing and B's task stays.
            Assert.Empty(removed);
            Assert.True(registry.IsTaskRegistered(taskB));

            sessions.Shutdown("B");
            Assert.Equal(new[] { Constants.VideoExportTaskTypeId }, removed);
            Assert.False(registry.ContainsEntriesWithTaskType(Constants.VideoExportTaskTypeId));
        }

        [Fact]
        public void ATaskCannotChangeItsTypeWhenRegisteredAgain()
        {
            var sessions = new Sessions();
            var registry = new TaskRegistry(sessions, sessions);
            Guid task = Guid.NewGuid();
            registry.RegisterTask(task, new TaskDescriptor(Constants.VideoExportTaskTypeId, Constants.VideoExportTaskTypeName));

            // Registering the same task id with a different type id throws ArgumentException.
            Assert.Throws<ArgumentException>(() => registry.RegisterTask(task, new TaskDescriptor(Guid.NewGuid(), "Other")));
        }
    }
}
