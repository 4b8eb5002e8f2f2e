using System;

namespace Ixdalin.Vms.Core.TaskRegistryInterface
{
    /// <summary>
    /// A running task as the task registry keeps it: the type it belongs to (e.g. a video export).
    /// </summary>
    [Serializable]
    public class TaskDescriptor
    {
        public TaskDescriptor(Guid taskTypeId, string taskTypeName)
        {
            TaskTypeId = taskTypeId;
            TaskTypeName = taskTypeName;
        }

        /// <summary>
        /// Copy constructor: the registry stores and hands out copies.
        /// </summary>
        public TaskDescriptor(TaskDescriptor other)
            : this(other.TaskTypeId, other.TaskTypeName)
        {
        }

        public Guid TaskTypeId { get; }

        public string TaskTypeName { get; }

        public override string ToString()
        {
            return string.Format("TaskDescriptor(TaskType '{0}', {1})", TaskTypeName, TaskTypeId);
        }
    }

    /// <summary>
    /// Registers the tasks of the calling user's session.
    /// </summary>
    public interface ITaskRegistry
    {
        void RegisterTask(Guid taskId, TaskDescriptor taskDescriptor);

        void UnregisterTask(Guid taskId);
    }

    /// <summary>
    /// Looks up the tasks of the calling user's session and counts tasks by type over all sessions.
    /// </summary>
    public interface IQueryTaskRegistry
    {
        bool IsTaskRegistered(Guid taskId);

        TaskDescriptor LookupTask(Guid taskId);

        bool ContainsEntriesWithTaskType(Guid taskTypeId);

        int GetCountOfEntriesWithTaskType(Guid taskTypeId);
    }

    /// <summary>
    /// The task type whose first task was registered or whose last task ended.
    /// </summary>
    [Serializable]
    public class TaskTypeEventArgs : EventArgs
    {
        public TaskTypeEventArgs(Guid taskTypeId)
        {
            TaskTypeId = taskTypeId;
        }

        public Guid TaskTypeId { get; }
    }

    /// <summary>
    /// Tells when the set of task types with running tasks changes.
    /// </summary>
    public interface ITaskTypeSetChangeNotifier
    {
        event EventHandler<TaskTypeEventArgs> TaskTypeAddedToSet;

        event EventHandler<TaskTypeEventArgs> TaskTypeRemovedFromSet;
    }
}
