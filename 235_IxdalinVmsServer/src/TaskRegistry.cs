/*
 * Keeps a registry of task descriptors split into partitions, one per caller security context. The
 * context comes from the session context, or from a fixed server constant when there is none.
 * Register, unregister and lookup work only on the current caller's partition, while the task-type
 * queries scan every partition. All map access happens under one lock. The add and remove events
 * for a task type fire after the lock is released, and only when the first entry of that type
 * appears or the last one anywhere goes. A session-shutdown handler, attached on start and
 * detached on stop, drops a whole partition at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixdalin.Vms.Core;
using Ixdalin.Vms.Core.TaskRegistryInterface;
using Ixdalin.Vms.Service.Shared.Infrastructure.Services;
using log4net;

namespace Ixdalin.Vms.Server
{
   public class TaskRegistry : IQueryTaskRegistry, ITaskRegistry, ITaskTypeSetChangeNotifier, IStartAware
   {
      /// <summary>
      /// Both dependencies are required. The fields are assigned before the checks, but a null
      /// argument makes construction throw, so no usable instance ends up holding a null.
      /// </summary>
      public TaskRegistry(ISessionObserver userSessionShutdownNotifier,
                          ISessionContextAccessor userSessionContextAccessor)
      {
         this.userSessionShutdownNotifier = userSessionShutdownNotifier;
         this.userSessionContextAccessor = userSessionContextAccessor;

         if (userSessionShutdownNotifier == null)
         {
            throw new ArgumentNullException("userSessionShutdownNotifier");
         }
         if (userSessionContextAccessor == null)
         {
            throw new ArgumentNullException("userSessionContextAccessor");
         }

         Logger.Info("Construction of TaskRegistry.");
      }

      /// <summary>
      /// Sets neither dependency field, so both stay null; it only logs.
      /// </summary>
      private TaskRegistry()
      {
         Logger.Info("Construction of TaskRegistry.");
      }

      /// <summary>
      /// The result is used as the partition key. When no session context exists, every such caller
      /// shares the single partition keyed by the server constant.
      /// </summary>
      protected object GetSecurityContext()
      {
         object securityContext;

         Hashtable sessionContext = this.userSessionContextAccessor.GetSessionContext();
         if (sessionContext != null)
         {
            securityContext = sessionContext["SecurityContext"];
         }
         else
         {
            // if there is no session context, use constant LOCAL instead
            securityContext = TaskRegistry.ServerSecurityContext;
         }
         return securityContext;
      }


      /// <summary>
      /// Callers must already hold syncObj. It scans every partition and returns at the first
      /// descriptor of the given type, so the cost grows with the total number of registered tasks.
      /// </summary>
      protected bool ContainsEntriesWithTaskTypeImpl(Guid taskTypeId)
      {
         foreach (object item in this.securityContextToTaskDescMap.Values)
         {
            // The cast holds because RegisterTask is the only method that inserts values, and it
            // always inserts this dictionary type.
            Dictionary<Guid, TaskDescriptor> taskDescMap = (Dictionary<Guid, TaskDescriptor>)item;
            foreach (TaskDescriptor taskDescriptor in taskDescMap.Values)
            {
               if (taskDescriptor.TaskTypeId == taskTypeId)
               {
                  return true;
               }
            }
         }
         return false;
      }

      /// <summary>
      /// Callers must already hold syncObj. It counts across all partitions, for example two tasks
      /// of type X under context A plus one under context B gives 3.
      /// </summary>
      protected int GetCountOfEntriesWithTaskTypeImpl(Guid taskTypeId)
      {
         int counter = 0;
         foreach (object item in this.securityContextToTaskDescMap.Values)
         {
            Dictionary<Guid, TaskDescriptor> taskDescMap = (Dictionary<Guid, TaskDescriptor>)item;
            foreach (TaskDescriptor taskDescriptor in taskDescMap.Values)
            {
               if (taskDescriptor.TaskTypeId == taskTypeId)
               {
                  counter++;
               }
            }
         }
         return counter;
      }

      /// <summary>
      /// Runs on the session observer's SessionShutdown event once StartModule has subscribed it.
      /// It drops every task of the ended session without raising per-task removals.
      /// </summary>
      private void OnUserSessionShutdown(object src, SessionObserverEventArgs eventArgs)
      {
         object securityContext = eventArgs.SecurityContext;
         Dictionary<Guid, TaskDescriptor> taskMap = null;
         // Collects each distinct task type the ended session held that no other session still
         // holds, so each type is checked and announced at most once.
         Dictionary<Guid, string> remainingTaskTypes = new Dictionary<Guid, string>();
         lock (this.syncObj)
         {
            // The Hashtable indexer yields null for a context that never registered anything, and
            // Remove on a missing key does nothing, so such a shutdown raises no events.
            taskMap = (Dictionary<Guid, TaskDescriptor>)this.securityContextToTaskDescMap[securityContext];
            this.securityContextToTaskDescMap.Remove(securityContext);
            if (taskMap != null)
            {
               foreach (TaskDescriptor taskDescriptor in taskMap.Values)
               {
                  // The check runs under the lock, after the session's map is gone, so the event
                  // fires only when no other session still holds that type.
                  if (!this.ContainsEntriesWithTaskTypeImpl(taskDescriptor.TaskTypeId))
                  {
                     // Assigning by key rather than adding means several tasks of one type in the
                     // ended session yield a single entry.
                     remainingTaskTypes[taskDescriptor.TaskTypeId] = taskDescriptor.TaskTypeName;
                  }
               }
            }
         }
         // The events are raised after the lock is released, so handlers do not run while syncObj
         // is held.
         foreach (KeyValuePair<Guid, string> kvp in remainingTaskTypes)
         {
            Logger.InfoFormat("Last entry with task type '{0}' (GUID {1}) was removed from TaskRegistry.",
                               kvp.Value, kvp.Key);
            if (this.TaskTypeRemovedFromSet != null)
            {
               this.TaskTypeRemovedFromSet(this, new TaskTypeEventArgs(kvp.Key));
            }
         }
      }

      #region ITaskRegistry Members
      /// <summary>
      /// Adds or replaces a task in the caller's partition. Re-registering an existing taskId with
      /// the same type overwrites its descriptor. A different type throws before anything is
      /// changed.
      /// </summary>
      public void RegisterTask(Guid taskId, TaskDescriptor taskDescriptor)
      {
         object securityContext = this.GetSecurityContext();
         bool oldContainmentState = false;
         lock (this.syncObj)
         {
            // Sampled under the same lock as the insert, so TaskTypeAddedToSet fires only on the
            // transition from zero entries of the type in any partition to one.
            oldContainmentState = this.ContainsEntriesWithTaskTypeImpl(taskDescriptor.TaskTypeId);

            Dictionary<Guid, TaskDescriptor> taskDescMap = (Dictionary<Guid, TaskDescriptor>)this.securityContextToTaskDescMap[securityContext];
            // The first registration from a context creates its partition.
            if (taskDescMap == null)
            {
               taskDescMap = new Dictionary<Guid, TaskDescriptor>();
               this.securityContextToTaskDescMap[securityContext] = taskDescMap;
            }
            else
            {
               TaskDescriptor currentTaskDescriptor;
               if (taskDescMap.TryGetValue(taskId, out currentTaskDescriptor))
               {
                  if (currentTaskDescriptor.TaskTypeId != taskDescriptor.TaskTypeId)
                  {
                     throw new ArgumentException("Property TaskTypeId of argument differs from registered TaskDescriptor",
                                                 "taskDescriptor");
                  }
               }
            }
            // Stores a new descriptor built from the argument rather than the caller's own object.
            taskDescMap[taskId] = new TaskDescriptor(taskDescriptor);
         }
         Logger.DebugFormat("Registered task: {0}", taskDescriptor);
         // Re-registering a task whose type is already present raises no event, because
         // oldContainmentState was true.
         if (!oldContainmentState)
         {
            Logger.InfoFormat("First entry with task type '{0}' (GUID {1}) was added to TaskRegistry.",
                               taskDescriptor.TaskTypeName, taskDescriptor.TaskTypeId);
            if (this.TaskTypeAddedToSet != null)
            {
               this.TaskTypeAddedToSet(this, new TaskTypeEventArgs(taskDescriptor.TaskTypeId));
            }
         }
      }

      /// <summary>
      /// Removes only from the caller's partition. An unknown taskId, or one registered under
      /// another context, just logs a warning and raises no event. An emptied partition stays in
      /// the map until session shutdown or ShutdownModule.
      /// </summary>
      public void UnregisterTask(Guid taskId)
      {
         object securityContext = this.GetSecurityContext();
         TaskDescriptor actualTaskDescriptor = null;
         bool lastOfType = false;
         lock (this.syncObj)
         {
            Dictionary<Guid, TaskDescriptor> taskDescMap = (Dictionary<Guid, TaskDescriptor>)this.securityContextToTaskDescMap[securityContext];
            if (taskDescMap != null)
            {
               if (taskDescMap.TryGetValue(taskId, out actualTaskDescriptor))
               {
                  taskDescMap.Remove(taskId);
                  // Checked after the removal, so this is true only if no partition still holds
                  // the type.
                  lastOfType = !this.ContainsEntriesWithTaskTypeImpl(actualTaskDescriptor.TaskTypeId);
               }
            }
         }
         if (actualTaskDescriptor != null)
         {
            Logger.DebugFormat("Removed task: {0}", actualTaskDescriptor);
         }
         else
         {
            Logger.WarnFormat("UnregisterTask was called with an unknown taskId {0}", taskId);
         }
         if ((actualTaskDescriptor != null) && lastOfType)
         {
            Logger.InfoFormat("Last entry with task type '{0}' (GUID {1}) was removed from TaskRegistry.",
                              actualTaskDescriptor.TaskTypeName, actualTaskDescriptor.TaskTypeId);
            if (this.TaskTypeRemovedFromSet != null)
            {
               this.TaskTypeRemovedFromSet(this, new TaskTypeEventArgs(actualTaskDescriptor.TaskTypeId));
            }
         }
      }
      #endregion

      #region IQueryTaskRegistry Members
      /// <summary>
      /// Sees only the caller's partition, so a task registered by another session reports false.
      /// </summary>
      public bool IsTaskRegistered(Guid taskId)
      {
         object securityContext = this.GetSecurityContext();
         bool result = false;
         lock (this.syncObj)
         {
            Dictionary<Guid, TaskDescriptor> taskDescMap = (Dictionary<Guid, TaskDescriptor>)this.securityContextToTaskDescMap[securityContext];
            if (taskDescMap != null)
            {
               if (taskDescMap.ContainsKey(taskId))
               {
                  result = true;
               }
            }
         }
         return result;
      }

      /// <summary>
      /// Returns null when the task is absent from the caller's partition. Otherwise it returns a
      /// new descriptor built from the stored one, not the stored instance.
      /// </summary>
      public TaskDescriptor LookupTask(Guid taskId)
      {
         object securityContext = this.GetSecurityContext();
         TaskDescriptor taskDescriptor = null;
         lock (this.syncObj)
         {
            TaskDescriptor internalTaskDescriptor = null;
            Dictionary<Guid, TaskDescriptor> taskDescMap = (Dictionary<Guid, TaskDescriptor>)this.securityContextToTaskDescMap[securityContext];
            if (taskDescMap != null)
            {
               if (taskDescMap.TryGetValue(taskId, out internalTaskDescriptor))
               {
                  taskDescriptor = new TaskDescriptor(internalTaskDescriptor);
               }
            }
         }
         return taskDescriptor;
      }

      /// <summary>
      /// Unlike the per-task methods, this ignores the caller's context and covers all partitions.
      /// </summary>
      public bool ContainsEntriesWithTaskType(Guid taskTypeId)
      {
         bool result;
         lock (this.syncObj)
         {
            result = this.ContainsEntriesWithTaskTypeImpl(taskTypeId);
         }
         return result;
      }

      /// <summary>
      /// Counts across all partitions under the lock.
      /// </summary>
      public int GetCountOfEntriesWithTaskType(Guid taskTypeId)
      {
         int result;
         lock (this.syncObj)
         {
            result = this.GetCountOfEntriesWithTaskTypeImpl(taskTypeId);
         }
         return result;
      }
      #endregion

      #region ITaskTypeSetChangeNotifier Members
      /// <summary>
      /// Raised only when a type goes from absent in every partition to present.
      /// </summary>
      public event EventHandler<TaskTypeEventArgs> TaskTypeAddedToSet;
      /// <summary>
      /// Raised by UnregisterTask and by session shutdown when the last entry of a type disappears.
      /// </summary>
      public event EventHandler<TaskTypeEventArgs> TaskTypeRemovedFromSet;
      #endregion

      #region IStartAware Members
      void IStartAware.InitializeModule()
      {
         Logger.Info("TaskRegistry module is initialized.");
      }

      void IStartAware.StartModule(StartContext context)
      {
         Logger.Info(String.Format("TaskRegistry module is started with StartContext = {0}.", context));

         // Until this runs, ending a session leaves that session's tasks in the registry.
         this.userSessionShutdownNotifier.SessionShutdown += this.OnUserSessionShutdown;
      }

      void IStartAware.StopModule(StartContext context)
      {
         Logger.Info(String.Format("TaskRegistry module is stopped with StartContext = {0}.", context));

         // Detaches the handler attached in StartModule.
         this.userSessionShutdownNotifier.SessionShutdown -= this.OnUserSessionShutdown;
      }

      void IStartAware.ShutdownModule()
      {
         Logger.Info("TaskRegistry module is shut down.");

         lock (this.syncObj)
         {
            // Clears everything without raising TaskTypeRemovedFromSet for the types that
            // disappear.
            this.securityContextToTaskDescMap.Clear();
         }
      }
      #endregion

      private readonly ISessionObserver userSessionShutdownNotifier;
      private readonly ISessionContextAccessor userSessionContextAccessor;
      /// <summary>
      /// Guards securityContextToTaskDescMap and every dictionary stored in it.
      /// </summary>
      private object syncObj = new Object();
      /// <summary>
      /// Keys are security context objects. The values are Dictionary&lt;Guid, TaskDescriptor&gt;
      /// maps keyed by task id.
      /// </summary>
      private readonly Hashtable securityContextToTaskDescMap = new Hashtable();
      /// <summary>
      /// Partition key used when the session context accessor returns no context.
      /// </summary>
      private const string ServerSecurityContext = "LOCAL";

      private static readonly ILog Logger = LogManager.GetLogger(typeof(TaskRegistry));
   }
}
