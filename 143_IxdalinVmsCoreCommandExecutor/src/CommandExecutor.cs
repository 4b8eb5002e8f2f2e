/*
 * Runs queued commands one at a time, in order, on a single background worker thread. Any thread
 * can call AddCommand, which enqueues under the queue's SyncRoot lock and sets an auto-reset
 * signal that wakes the worker. Once woken, the worker drains the whole queue and then waits again
 * on either the stop or the work signal. Start must run before any command executes. Command
 * failures are logged and swallowed unless classed as critical.
 */
using log4net;
using System;
using System.Collections;
using System.Diagnostics;
using System.Threading;

namespace Ixdalin.Vms.Core.CommandExecutor
{
  public class CommandExecutor : ICommandExecutor, IDisposable
  {
    private bool disposed;
    /// <summary>
    /// Only Start sets this, to end a running worker before replacing it.
    /// </summary>
    private readonly AutoResetEvent stopSignal = new AutoResetEvent(false);
    /// <summary>
    /// Auto-reset, so several adds before the worker wakes collapse into one wake-up; no command is
    /// missed because each wake-up drains the queue until it is empty.
    /// </summary>
    private readonly AutoResetEvent processCommandSignal = new AutoResetEvent(false);
    private Thread thread;
    private string threadName;
    private Queue commandQueue;
    private ILog logger;

    /// <summary>
    /// Written by the worker and read only by the backlog warning in AddCommand.
    /// </summary>
    private ICmd lastCommand;
    private DateTime lastExecutionTimeUtc;

    public CommandExecutor(string threadName)
    {
      this.threadName = "CmdExecThreadFor" + threadName;

      this.commandQueue = new Queue();
      this.logger = LogManager.GetLogger(this.GetType());
    }


    public void Start()
    {
      this.logger.Info("Starting Command Executor thread: " + this.threadName);

      // start thread if required
      if (this.thread != null && this.thread.IsAlive)
      {
        // thread already running, stop first
        this.stopSignal.Set();
        // The worker checks the stop signal only between drains, so this join waits until every
        // queued command has run.
        this.thread.Join();

        this.thread = null;

      }

      this.thread = new Thread(this.ProcessCommandQueue);

      this.thread.SetApartmentState(ApartmentState.MTA);
      this.thread.Name = this.threadName;
      this.thread.IsBackground = true;

      this.thread.Start();

    }

    public void Stop()
    {
      this.logger.Info("Stopping Command Executor thread: " + this.threadName);

      if (this.thread != null && this.thread.IsAlive)
      {
        // The abort surfaces as ThreadAbortException in the worker and is logged by its outer
        // catch; commands not yet run stay in the queue.
        this.thread.Abort();
        this.thread.Join();

        this.thread = null;
      }

    }

    public void AddCommand(ICmd command)
    {

      // place command on rear of queue
      lock (this.commandQueue.SyncRoot)
      {
        this.logger.DebugFormat("Adding command {0} to CommandExecutor for {1}, Queue count: {2}", command.ToString(), this.threadName, this.commandQueue.Count);

        // A backlog of 1001 to 9999 adds an extra debug line. At 10000 or more, warnings also
        // report the last command started and its start time in local time.
        if ((this.commandQueue.Count > 1000) && (this.commandQueue.Count < 10000))
        {
          this.logger.DebugFormat("Queue count for CommandExecutor {1}: {2}. New command to add: {0}", command.ToString(), this.threadName, this.commandQueue.Count);
        }

        if(this.commandQueue.Count >= 10000)
        {
          this.logger.WarnFormat("Queue count for CommandExecutor {1}: {2}. New command to add: {0}", command.ToString(), this.threadName, this.commandQueue.Count);
          this.logger.WarnFormat("Last executed command was {0} at {1}", this.lastCommand == null ? "- no command executed yet -" : this.lastCommand.ToString(), this.lastExecutionTimeUtc.ToLocalTime().ToString("HH:mm:ss:ffff"));
        }
        this.commandQueue.Enqueue(command);

        // signal that we only have work for one thread
        this.processCommandSignal.Set();
      }

    }

    public void ClearQueue()
    {
      lock (this.commandQueue.SyncRoot)
      {
        this.commandQueue.Clear();
      }
    }

    public int QueueCount
    {
      // Read without the lock, so the value can already be stale when returned.
      get { return this.commandQueue.Count; }
    }

    private void ProcessCommandQueue()
    {
      try
      {
        while (true)
        {
          // wait for signal
          if (WaitHandle.WaitAny(new WaitHandle[] { this.stopSignal, this.processCommandSignal }) == 0)
          {
            break;
          }

          // Count is checked here without the lock, so it is checked again inside the lock before
          // dequeuing.
          while (this.commandQueue.Count > 0)
          {
            // *** start critical section
            ICmd cmd = null;
            lock (this.commandQueue.SyncRoot)
            {
              cmd = this.commandQueue.Count > 0 ? this.commandQueue.Dequeue() as ICmd : null;
            }

            if (cmd != null)
            {
              try
              {
                this.lastExecutionTimeUtc = DateTime.UtcNow;
                this.lastCommand = cmd;
                this.logger.DebugFormat("Executing command from {0}, Queue count: {1}", this.threadName, this.commandQueue.Count);
                cmd.Execute();
              }
              catch (ThreadAbortException)
              {
                // Rethrown so that an abort ends the thread through the outer handler instead of
                // being logged as a command failure.
                throw;
              }
              catch (Exception ex)
              {
                this.logger.ErrorFormat("Execution failed: {0}\nStackTrace:\n{1}\nTargetSite: {2}\nSource: {3}", ex, ex.StackTrace, ex.TargetSite, ex.Source);
                // A critical exception escapes the outer handler, which catches only aborts, so it
                // ends the worker thread.
                if (Utilities.ExceptionHandler.IsCritical(ex))
                {
                  throw; //  Propagate to upper layer.
                }
                
              }
            }
          }
        }
      }
      catch (ThreadAbortException)
      {
        this.logger.Info("Exiting thread");
      }
    }

    #region Dispose

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    public bool Disposed
    {
      get { return disposed; }
    }

    /// <summary>
    /// Closes both wait handles but leaves a running worker thread alone.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (!Disposed)
      {
        try
        {
          if (disposing)
          {
            this.processCommandSignal.Close();
            this.stopSignal.Close();
          }
        }
        finally
        {
          disposed = true;
        }
      }
    }

    #endregion

  }

  public interface ICmd
  {
    void Execute();
  }

  public interface ICommandExecutor
  {
    void Start();
    void Stop();
    void AddCommand(ICmd command);
  }


}
