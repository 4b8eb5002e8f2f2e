/*
 * Holds the bookkeeping for one launched sub-program process: its local and OS ids, the close
 * action to use, the main window registered for embedding, and exit details. Identity values are
 * read once in the constructor and kept for logging. The rest is state that the launch service
 * updates as windows are embedded or released. CheckIfProcessHasExitedAndUpdateAdminData latches
 * the exited state, records the exit time and code, disposes the Process and clears the window
 * registration, so callers check it before touching Process.
 */
using System;
using System.Diagnostics;

namespace Ixdalin.Vms.Client.OpClient.SubPrograms.Imp {
  internal class ProcessAdminData {
    private readonly string configDataDisplayName;
    private readonly long localProcessId;
    private readonly int processId;
    private readonly string processName;
    private Process process;
    private Action<Process> closeProcessAction;
    private IntPtr registeredMainWindowHandle;
    private IMainWindowStateMemento registeredMainWindowStateMemento;
    private bool registeredMainWindowIsEmbedded;
    private bool processHasExited;
    private DateTime processStartTime;
    private DateTime processExitTime;
    private int processExitCode;

    /// <summary>
    /// Id, ProcessName and StartTime are read here so they stay available after the Process is
    /// disposed. If a read throws a non-critical exception, Id falls back to 0 and the name to
    /// empty. Critical exceptions are rethrown. With a null process, Id stays 0 and the name null.
    /// </summary>
    public ProcessAdminData(string configDataDisplayName, long localProcessId, Process process,
        Action<Process> closeProcessAction) {
      this.configDataDisplayName = configDataDisplayName;
      this.localProcessId = localProcessId;
      this.process = process;
      if (process != null) {
        try {
          this.processId = process.Id;
          this.processName = process.ProcessName;
          this.processStartTime = process.StartTime;
        } catch (Exception ex) {
          this.processId = 0;
          this.processName = string.Empty;
          if (Utilities.ExceptionHandler.IsCritical(ex)) {
            throw;
          }
        }
      }

      this.closeProcessAction = closeProcessAction;
    }

    public string ConfigDataDisplayName {
      get { return this.configDataDisplayName; }
    }

    public Process Process {
      get { return this.process; }
      set { this.process = value; }
    }

    public long LocalProcessId {
      get { return this.localProcessId; }
    }

    public int ProcessId {
      get { return this.processId; }
    }

    public string ProcessName {
      get { return this.processName; }
    }

    public Action<Process> CloseProcessAction {
      get { return this.closeProcessAction; }
      set { this.closeProcessAction = value; }
    }

    public IntPtr RegisteredMainWindowHandle {
      get { return this.registeredMainWindowHandle; }
      set { this.registeredMainWindowHandle = value; }
    }

    public IMainWindowStateMemento RegisteredMainWindowStateMemento {
      get { return this.registeredMainWindowStateMemento; }
      set { this.registeredMainWindowStateMemento = value; }
    }

    public bool RegisteredMainWindowIsEmbedded {
      get { return this.registeredMainWindowIsEmbedded; }
      set { this.registeredMainWindowIsEmbedded = value; }
    }

    public bool ProcessHasExited {
      get { return this.processHasExited; }
      set { this.processHasExited = value; }
    }

    public DateTime ProcessStartTime {
      get { return this.processStartTime; }
      set { this.processStartTime = value; }
    }

    public DateTime ProcessExitTime {
      get { return this.processExitTime; }
      set { this.processExitTime = value; }
    }

    public int ProcessExitCode {
      get { return this.processExitCode; }
      set { this.processExitCode = value; }
    }

    /// <summary>
    /// The exited flag latches: after the first true, the disposed Process is never touched again.
    /// Exit time and code are copied before Dispose because they cannot be read afterwards. The
    /// window registration is cleared so no close message goes to a stale handle. Needs a non-null
    /// Process while the process has not yet exited.
    /// </summary>
    public bool CheckIfProcessHasExitedAndUpdateAdminData(bool refreshProcessBeforeChecking) {
      if (this.ProcessHasExited) {
        return true;
      }

      if (refreshProcessBeforeChecking) {
        this.Process.Refresh();
      }

      if (this.Process.HasExited) {
        this.ProcessHasExited = true;
        this.ProcessExitTime = this.Process.ExitTime;
        this.ProcessExitCode = this.Process.ExitCode;
        this.Process.Dispose();

        this.registeredMainWindowHandle = IntPtr.Zero;
        this.registeredMainWindowIsEmbedded = false;
        this.registeredMainWindowStateMemento = null;

        return true;

      }

      return false;
    }
  }
}
