/*
 * Starts external sub-program processes and keeps a ProcessAdminData record for each, keyed by a
 * locally issued id, then closes them on request. Callers get a SubProgramProcessProxy carrying
 * that id. The internal notify and close methods look the record up by it. Records of exited
 * processes are removed only at the start of the next launch. When the host application stops,
 * every process is asked to close. Remaining windows are brought to the front after one delay, and
 * survivors are killed after another.
 */
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using log4net;

namespace Ixdalin.Vms.Client.OpClient.SubPrograms.Imp {
  public class SubProgramsLaunchService : ISubProgramsLaunchService {
    private static readonly ILog Logger = LogManager.GetLogger(typeof(SubProgramsLaunchService));

    /// <summary>
    /// The first value above WM_USER (0x0400), from the range of application-defined window
    /// messages; used only by WmUserProcessClose.
    /// </summary>
    private const int WmUserCloseMessage = 0x0401;

    /// <summary>
    /// Incremented before use, so the first launch gets id 1 and each launch on this instance gets
    /// a distinct id.
    /// </summary>
    private long lastIssuedLocalProcessId;
    /// <summary>
    /// Both delays are in milliseconds, counted from the moment shutdown closing begins.
    /// </summary>
    private readonly int processDelayBeforeKillingClosedSubPrograms;
    private readonly int processDelayBeforeBringingClosedSubProgramsToTop;

    /// <summary>
    /// Entries are added on each successful start and removed only in
    /// CleanUpAdminDataForExitedProcesses.
    /// </summary>
    private readonly Dictionary<long, ProcessAdminData> launchedProcesses = new Dictionary<long, ProcessAdminData>();

    /// <summary>
    /// Subscribes to application.Stopping so launched processes are dealt with on shutdown. A null
    /// application throws before anything is stored.
    /// </summary>
    public SubProgramsLaunchService(IApplication application, int delayBeforeKillingClosedSubPrograms, int delayBeforeBringingClosedSubProgramsToTop) {
      if (application == null) {
        throw new ArgumentNullException("application");
      }

      this.processDelayBeforeKillingClosedSubPrograms = delayBeforeKillingClosedSubPrograms;
      this.processDelayBeforeBringingClosedSubProgramsToTop = delayBeforeBringingClosedSubProgramsToTop;

      application.Stopping += this.ApplicationStopping;
      Logger.Info(string.Format(
        "Closing params : delayBeforeKillingClosedSubPrograms={0}ms; delayBeforeBringingClosedSubProgramsToTop={1}ms;",
        delayBeforeKillingClosedSubPrograms,
        delayBeforeBringingClosedSubProgramsToTop));
    }

    /// <summary>
    /// Both deadlines come from one start instant, so the delays do not add up. Example: kill delay
    /// 10000 ms and bring-to-top delay 3000 ms raise the windows about 3 s after closing begins and
    /// kill survivors about 10 s after it. With a shorter kill delay, the second wait finds no time
    /// left and killing follows at once. Exceptions are logged instead of interrupting the
    /// application stop.
    /// </summary>
    private void ApplicationStopping(object sender, ApplicationStopEventArgs e) {
      try {
        this.CloseAllLaunchedProcesses();
        var startClosingUtc = DateTime.UtcNow;
        var endPeriodToKillProcessesUtc = startClosingUtc.AddMilliseconds(this.processDelayBeforeKillingClosedSubPrograms);
        var endPeriodToBringWindowsToTopUtc = startClosingUtc.AddMilliseconds(this.processDelayBeforeBringingClosedSubProgramsToTop);
        this.WaitUntil(endPeriodToBringWindowsToTopUtc);
        this.BringWindowsToTop();
        this.WaitUntil(endPeriodToKillProcessesUtc);
        this.KillAllLaunchedProcesses();
      } catch (Exception ex) {
        Logger.Error("Exception while launched processes closing", ex);
      }
    }

    /// <summary>
    /// FileName, Arguments and DisplayName must all be present, or the dictionary indexer throws
    /// KeyNotFoundException. A null dictionary launches nothing and returns null.
    /// </summary>
    public ISubProgramProcessProxy LaunchSubProgram(Dictionary<string, string> configData) {
      if (configData != null) {
        string fileName = configData["FileName"];
        string arguments = configData["Arguments"];
        string displayName = configData["DisplayName"];

        return this.LaunchSubProgram(fileName, arguments, StandardProcessClose, displayName);
      }

      return null;
    }

    public ISubProgramProcessProxy LaunchSubProgram(string fileName, string arguments) {
      return this.LaunchSubProgram(fileName, arguments, StandardProcessClose, string.Empty);
    }

    public ISubProgramProcessProxy LaunchSubProgram(string fileName, string arguments,
        Action<Process> closeProcessAction) {
      return this.LaunchSubProgram(fileName, arguments, closeProcessAction, string.Empty);
    }

    /// <summary>
    /// A null close action becomes StandardProcessClose and a null display name becomes empty. The
    /// program then starts with no pre-start configuration.
    /// </summary>
    public ISubProgramProcessProxy LaunchSubProgram(string fileName, string arguments,
        Action<Process> closeProcessAction, string configDataDisplayName) {
      Action<Process> actualCloseProcessAction = closeProcessAction == null ? StandardProcessClose : closeProcessAction;
      var actualConfigDataDisplayName = configDataDisplayName ?? string.Empty;

      var startInfo = new ProcessStartInfo(fileName, arguments);

      var proxy = this.LaunchSubProgram(startInfo, null, actualCloseProcessAction, actualConfigDataDisplayName);
      return proxy;
    }

    /// <summary>
    /// startInfo is read before the try, so a null startInfo surfaces as NullReferenceException
    /// rather than SubProgramsLaunchException.
    /// </summary>
    public ISubProgramProcessProxy LaunchSubProgram(ProcessStartInfo startInfo, Action<Process> configureProcessBeforeStartAction,
        Action<Process> closeProcessAction, string configDataDisplayName) {
      //Clean admin list before launching the next process.
      this.CleanUpAdminDataForExitedProcesses();

      var fileName = startInfo.FileName;

      // Every failure in this block, including one from the configure callback, is rethrown as
      // SubProgramsLaunchException, which the menu and action callers display. File-not-found and
      // Win32 errors add the file name on a second line.
      try {
        var process = new Process {
          StartInfo = startInfo
        };
        // The callback runs before Start, so it can still change settings that Start uses.
        if (configureProcessBeforeStartAction != null) {
          configureProcessBeforeStartAction(process);
        }

        process.Start();

        if (process != null) {
          long localProcessId = Interlocked.Increment(ref this.lastIssuedLocalProcessId);

          // The record is created right after Start so it can capture the OS id, name and start
          // time while they are readable.
          var newAdminData = new ProcessAdminData(configDataDisplayName,
              localProcessId,
              process,
              closeProcessAction);
          this.launchedProcesses.Add(localProcessId, newAdminData);

          Logger.InfoFormat("Launch process - LocalProcessId={0}; ProcessId={1}; ProcessName='{2}'; ConfigDataDisplayName='{3}'",
            localProcessId,
            process.Id,
            process.ProcessName,
            configDataDisplayName);

          // The proxy gets this service and the local id, which the internal methods below use to
          // find the record.
          var proxy = new SubProgramProcessProxy(this,
              configDataDisplayName,
              localProcessId,
              process.Id);
          return proxy;
        }
      } catch (FileNotFoundException ex) {
        throw new SubProgramsLaunchException(
            string.Format("{0}\r\n{1}", Resources.Resources.ERROR_FILENOTFOUND, fileName),
            ex);
      } catch (Win32Exception ex) {
        throw new SubProgramsLaunchException(
            string.Format("{0}\r\n{1}", Resources.Resources.ERROR_WIN32, fileName),
            ex);
      } catch (Exception ex) {
        throw new SubProgramsLaunchException(Resources.Resources.ERROR_GLOBAL, ex);
      }

      return null;
    }

    /// <summary>
    /// Marks the main window as embedded and stores the memento that CloseLaunchedProcess passes to
    /// ReleaseMainWindow before closing. Proxies of other types are ignored, and an unknown id is
    /// only logged.
    /// </summary>
    internal void NotifyMainWindowIsEmbedded(ISubProgramProcessProxy proxy, IntPtr mainWindowHandle,
        IMainWindowStateMemento mainWindowStateMemento) {
      var subProgramProcessProxy = proxy as SubProgramProcessProxy;
      if (subProgramProcessProxy == null) {
        return;
      }

      ProcessAdminData adminData;
      if (this.launchedProcesses.TryGetValue(subProgramProcessProxy.LocalProcessId, out adminData)) {
        if (adminData != null) {
          adminData.RegisteredMainWindowHandle = mainWindowHandle;
          adminData.RegisteredMainWindowIsEmbedded = true;
          adminData.RegisteredMainWindowStateMemento = mainWindowStateMemento;
        }
      } else {
        Logger.InfoFormat("Registration of embedded main window failed - Could not find a process with LocalProcessId={0}",
          subProgramProcessProxy.LocalProcessId);
      }
    }

    /// <summary>
    /// Keeps the handle but marks it not embedded and drops the memento, so a later close posts
    /// WM_CLOSE without releasing first.
    /// </summary>
    internal void NotifyMainWindowIsReleased(ISubProgramProcessProxy proxy, IntPtr mainWindowHandle) {
      var subProgramProcessProxy = proxy as SubProgramProcessProxy;
      if (subProgramProcessProxy == null) {
        return;
      }

      ProcessAdminData adminData;
      if (this.launchedProcesses.TryGetValue(subProgramProcessProxy.LocalProcessId, out adminData)) {
        if (adminData != null) {
          adminData.RegisteredMainWindowHandle = mainWindowHandle;
          adminData.RegisteredMainWindowIsEmbedded = false;
          adminData.RegisteredMainWindowStateMemento = null;
        }
      } else {
        Logger.InfoFormat("Registration of releasing of main window failed - Could not find a process with LocalProcessId={0}",
          subProgramProcessProxy.LocalProcessId);
      }
    }

    /// <summary>
    /// When the process has exited, the refresh captures exit time and code, disposes the Process
    /// and logs the exit. The record stays in the dictionary until the next launch cleans it up.
    /// </summary>
    internal void NotfiySubProgramProcessHasExited(ISubProgramProcessProxy proxy) {
      var subProgramProcessProxy = proxy as SubProgramProcessProxy;
      if (subProgramProcessProxy == null) {
        return;
      }

      ProcessAdminData adminData;
      if (this.launchedProcesses.TryGetValue(subProgramProcessProxy.LocalProcessId, out adminData)) {
        if (adminData != null) {
          //refresh process
          bool newHasExited = adminData.CheckIfProcessHasExitedAndUpdateAdminData(true);

          if (newHasExited) {
            Logger.InfoFormat("Process has exited - LocalProcessId={0}; ProcessId={1}; ProcessName='{2}'; ConfigDataDisplayName='{3}'; ProcessExitCode={4}.",
              adminData.LocalProcessId,
              adminData.ProcessId,
              adminData.ProcessName,
              adminData.ConfigDataDisplayName,
              adminData.ProcessExitCode);
          }
        }
      } else {
        Logger.InfoFormat("Could not find a process with LocalProcessId={0}",
          subProgramProcessProxy.LocalProcessId);
      }
    }

    /// <summary>
    /// Asks one process to close and returns at once. It posts WM_CLOSE to the registered window
    /// and to the process's main window, then may run the record's close action. A process that has
    /// already exited is only logged.
    /// </summary>
    internal void CloseLaunchedProcess(ProcessAdminData processAdminData) {
      if (processAdminData == null) {
        return;
      }

      //Check if process already exited
      bool processHasExited = processAdminData.CheckIfProcessHasExitedAndUpdateAdminData(true);

      if (processHasExited) {
        Logger.InfoFormat("Closing process - LocalProcessId={0}; ProcessId={1}; ProcessName='{2}'; ConfigDataDisplayName='{3}' - Process has already exited at {4} with ExitCode={5}.",
          processAdminData.LocalProcessId,
          processAdminData.ProcessId,
          processAdminData.ProcessName,
          processAdminData.ConfigDataDisplayName,
          processAdminData.ProcessExitTime,
          processAdminData.ProcessExitCode);
      } else {
        var process = processAdminData.Process;

        Logger.InfoFormat("Closing process - LocalProcessId={0}; ProcessId={1}; ProcessName='{2}'; ConfigDataDisplayName='{3}'; MainWindowHandle={4}, RegisteredMainWindowHandle={5}; RegisteredMainWindowIsEmbedded={6}",
          processAdminData.LocalProcessId,
          processAdminData.ProcessId,
          processAdminData.ProcessName,
          processAdminData.ConfigDataDisplayName,
          process.MainWindowHandle,
          processAdminData.RegisteredMainWindowHandle.ToInt64(),
          processAdminData.RegisteredMainWindowIsEmbedded);

        bool handleGetsClosedByActualCloseProcessAction = false;

        //close registered main window considering embedding state
        var registeredMainWindowHandle = processAdminData.RegisteredMainWindowHandle;
        // Example: an embedded registered window is released with its memento and then sent
        // WM_CLOSE. A registered window that is not embedded only gets WM_CLOSE.
        if (registeredMainWindowHandle != IntPtr.Zero) {
          if (processAdminData.RegisteredMainWindowIsEmbedded) {
            handleGetsClosedByActualCloseProcessAction = true;

            CameoContent.MainWindowEmbeddingHelper.ReleaseMainWindow(registeredMainWindowHandle, processAdminData.RegisteredMainWindowStateMemento);
            processAdminData.RegisteredMainWindowIsEmbedded = false;
            processAdminData.RegisteredMainWindowStateMemento = null;
          }
          Win32.User.PostMessage(registeredMainWindowHandle, (int)Win32.WM.CLOSE, IntPtr.Zero.ToInt32(), IntPtr.Zero.ToInt32());
        }

        //close main window
        if (process.MainWindowHandle != IntPtr.Zero && process.MainWindowHandle != registeredMainWindowHandle) {
          Win32.User.PostMessage(process.MainWindowHandle, (int)Win32.WM.CLOSE, IntPtr.Zero.ToInt32(), IntPtr.Zero.ToInt32());
        }

        // Delegate equality compares method and target, so this test detects the standard action.
        // A custom close action always runs. StandardProcessClose is skipped only when an embedded
        // window was released above. Example: standard action with no registered window runs;
        // standard action after releasing an embedded window does not.
        if (processAdminData.CloseProcessAction != null && (processAdminData.CloseProcessAction != new Action<Process>(StandardProcessClose) || (!handleGetsClosedByActualCloseProcessAction))) {
          processAdminData.CloseProcessAction(process);
        }
      }
    }

    /// <summary>
    /// Other proxy types are ignored, and an unknown local id is only logged.
    /// </summary>
    internal void CloseLaunchedProcess(ISubProgramProcessProxy proxy) {
      var subProgramProcessProxy = proxy as SubProgramProcessProxy;
      if (subProgramProcessProxy == null) {
        return;
      }

      ProcessAdminData adminData;
      if (this.launchedProcesses.TryGetValue(subProgramProcessProxy.LocalProcessId, out adminData)) {
        if (adminData != null) {
          this.CloseLaunchedProcess(adminData);
        }
      } else {
        Logger.InfoFormat("Closing process failed - Could not find a process with LocalProcessId={0}",
          subProgramProcessProxy.LocalProcessId);
      }
    }

    /// <summary>
    /// Includes records of exited processes, which CloseLaunchedProcess only logs.
    /// </summary>
    private void CloseAllLaunchedProcesses() {
      foreach (var processAdminData in this.launchedProcesses.Values) {
        this.CloseLaunchedProcess(processAdminData);
      }
    }

    /// <summary>
    /// Posts WM_CLOSE to every visible window enumerated for each thread of the process and does
    /// not wait for any window to close.
    /// </summary>
    public static void StandardProcessClose(Process process) {
      foreach (ProcessThread mainProcessThread in process.Threads) {
        Win32.User.EnumThreadWindows((uint)mainProcessThread.Id, EnumThreadCallback, IntPtr.Zero);
      }
    }

    /// <summary>
    /// Returning true continues the enumeration; hidden windows are skipped.
    /// </summary>
    private static bool EnumThreadCallback(IntPtr hWnd, IntPtr lParam) {
      if (Win32.User.IsWindowVisible(hWnd) != 0) {
        Win32.User.PostMessage(hWnd, (int)Win32.WM.CLOSE, IntPtr.Zero.ToInt32(), IntPtr.Zero.ToInt32());
      }
      return true;
    }

    /// <summary>
    /// Alternative close action: posts the custom message to the main window only and does not
    /// wait.
    /// </summary>
    public static void WmUserProcessClose(Process process) {
      Win32.User.PostMessage(process.MainWindowHandle, WmUserCloseMessage, IntPtr.Zero.ToInt32(), IntPtr.Zero.ToInt32());
    }

    /// <summary>
    /// Waits on processes in turn against one shared deadline and recomputes the time left before
    /// each wait. Example: with the deadline 5000 ms away and a first process exiting after 3000
    /// ms, the second waits at most about 2000 ms. After the deadline, remaining records are only
    /// refreshed. A wait that ends in exit updates the record at once.
    /// </summary>
    private void WaitUntil(DateTime periodTimeUtc) {
      foreach (ProcessAdminData adminData in this.launchedProcesses.Values) {
        //refresh process
        var newHasExited = adminData.CheckIfProcessHasExitedAndUpdateAdminData(true);
        if (!newHasExited) {
          Process process = adminData.Process;
          TimeSpan remainingTimeSpanUntilPeriodTime = periodTimeUtc - DateTime.UtcNow;
          if (remainingTimeSpanUntilPeriodTime.TotalMilliseconds > 0) {
            if (process.WaitForExit((int)remainingTimeSpanUntilPeriodTime.TotalMilliseconds)) {
              adminData.CheckIfProcessHasExitedAndUpdateAdminData(true);
            }
          }
        }
      }
    }

    /// <summary>
    /// For each running process, tries SetForegroundWindow on its main window and falls back to
    /// BringWindowToTop when that returns 0.
    /// </summary>
    private void BringWindowsToTop() {
      foreach (ProcessAdminData adminData in this.launchedProcesses.Values) {
        //refresh process
        var newHasExited = adminData.CheckIfProcessHasExitedAndUpdateAdminData(true);
        if (!newHasExited) {
          var process = adminData.Process;
          if (Win32.User.SetForegroundWindow(process.MainWindowHandle) == 0) {
            Win32.User.BringWindowToTop(process.MainWindowHandle);
          }
        }
      }
    }

    /// <summary>
    /// Last shutdown step: any process still running after the kill deadline is logged and
    /// terminated with Kill.
    /// </summary>
    private void KillAllLaunchedProcesses() {
      foreach (ProcessAdminData adminData in this.launchedProcesses.Values) {
        //refresh process
        var newHasExited = adminData.CheckIfProcessHasExitedAndUpdateAdminData(true);
        if (!newHasExited) {
          Logger.InfoFormat("Killing process - LocalProcessId={0}; ProcessId={1}; ProcessName='{2}'; ConfigDataDisplayName='{3}'",
            adminData.LocalProcessId,
            adminData.ProcessId,
            adminData.ProcessName,
            adminData.ConfigDataDisplayName);

          adminData.Process.Kill();
        }
      }
    }

    /// <summary>
    /// Keys are collected first and removed after the loop, because a Dictionary cannot be changed
    /// while it is enumerated. A record is also dropped when reading HasExited throws a
    /// non-critical exception. A critical one propagates out of the launch call before anything
    /// starts.
    /// </summary>
    private void CleanUpAdminDataForExitedProcesses() {
      List<long> processesToRemove = new List<long>();
      foreach (var localProcessIdAndAdminData in this.launchedProcesses) {
        var adminData = localProcessIdAndAdminData.Value;
        try {
          if (adminData.Process.HasExited) {
            //dispose process
            adminData.Process.Dispose();
            AddProcessToRemoveList(processesToRemove, localProcessIdAndAdminData);
          }
        } catch (Exception ex) {
          if (Utilities.ExceptionHandler.IsCritical(ex)) {
            throw;
          }

          AddProcessToRemoveList(processesToRemove, localProcessIdAndAdminData);
        }
      }

      foreach (var localProcessIdToRemove in processesToRemove) {
        this.launchedProcesses.Remove(localProcessIdToRemove);
      }
    }

    /// <summary>
    /// Queues one key for removal and logs the record being dropped.
    /// </summary>
    private static void AddProcessToRemoveList(List<long> processesToRemove,
        KeyValuePair<long, ProcessAdminData> processesAdminDataPair) {
      var processAdminData = processesAdminDataPair.Value;
      processesToRemove.Add(processesAdminDataPair.Key);
      Logger.InfoFormat("Cleaning up ProcessAdminData - LocalProcessId={0}; ProcessId={1}; ProcessName='{2}'; ConfigDataDisplayName='{3}'",
        processAdminData.LocalProcessId,
        processAdminData.ProcessId,
        processAdminData.ProcessName,
        processAdminData.ConfigDataDisplayName);
    }
  }
}
