using System.ComponentModel;
using Ixdalin.HostApplication.ApiHost;
using Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms;

namespace Ixdalin.Vms.Client.Services.AlarmServiceImp
{
	using System;
	using System.Collections.Generic;
	using System.Threading;

	using log4net;

	/// <summary>
	/// Hands each alarm batch to the user interface thread through the invoker and returns null, so
	/// nothing is forwarded synchronously from this processor.
	/// </summary>
	internal class GuiThreadDispatcher : AlarmProcessorBase
	{
		#region Fields

		private static readonly ILog Logger = LogManager.GetLogger(typeof(GuiThreadDispatcher));
		private delegate void ForwardDelegate(IEnumerable<IAlarmItem> alarm);

	    #region inner classes

        sealed class ExceptionWrappedAlarmProcessor
        {
            readonly IAlarmProcessor successor;

            internal ExceptionWrappedAlarmProcessor(IAlarmProcessor successor)
            {
                this.successor = successor;
            }

            internal void OnAlarm(IEnumerable<IAlarmItem> alarms)
            {
                this.successor.OnAlarm(alarms);
            }
        }

        #endregion

	    private int alarmsToPauseAfter;

		private readonly ISynchronizeInvoke invoker;
	    private readonly IApplication application;

	    // Hold instance to delegate as long GuiThreadDispatcher alive 
        // to remove 'Resurrection of "System.Delegate" is possible' error
        private readonly ForwardDelegate forwardDelegateInstance;

        private int currentCount;
		private int timeToPause;
		
		#endregion
		
		
		#region Constructor(s)
		
		internal GuiThreadDispatcher(IAlarmProcessor successor, ISynchronizeInvoke invoker, IApplication application)
			: base(successor, application)
		{
			this.invoker = invoker;
		    this.application = application;
            forwardDelegateInstance = new ForwardDelegate(new ExceptionWrappedAlarmProcessor(successor).OnAlarm);
		}

		#endregion
		
		
		#region Properties
		
		internal int AlarmsToPauseAfter
		{
			set
			{
				if (value < 0)
					throw new ArgumentException("AlarmsToPauseAfter may not be negative");
				this.alarmsToPauseAfter = value;
			}
		}
		

		internal int TimeToPause
		{
			set
			{
				if (value < 0)
					throw new ArgumentException("TimeToPause may not be negative");
				this.timeToPause = value;
			}
		}
		
		#endregion
		
		
		#region Methods
		
		protected override IEnumerable<IAlarmItem> Process(IEnumerable<IAlarmItem> alarms)
		{
			this.PauseIfNeeded();

		    try
		    {
		        LogAlarmsOnDebugLevel(alarms, "dispatched by GuiThreadDispatcher");

                if (this.application.Status == ApplicationStatus.Started)
                {
                    // BeginInvoke only queues the call, so exceptions thrown by the successor
                    // surface on the user interface thread inside InvokeForwardDelegate, not here.
                    this.invoker.BeginInvoke(new ForwardDelegate(this.InvokeForwardDelegate), new object[] { alarms });

                    Logger.Debug("Alarms successfully dispatched to GUI thread.");
                }
                else
                {
                    Logger.ErrorFormat("Application state invalid (not 'Started', but '{0}'), cannot process alarms", this.application.Status);
                }
		    }
		    catch (ObjectDisposedException)
		    {
		        // A disposed invoker is expected during shutdown; it is rethrown only while the
		        // application still reports Started.
		        if (this.application.Status == ApplicationStatus.Started)
		            throw;

		        Logger.WarnFormat("Application state {0}. Expected ApplicationStatus.Started.", this.application.Status);
		    }

			return null;
		}

	    private void InvokeForwardDelegate(IEnumerable<IAlarmItem> alarm)
	    {
	        try
	        {
	            forwardDelegateInstance(alarm);
	        }
	        catch (ObjectDisposedException) when (this.application.Status != ApplicationStatus.Started)
	        {
	            Logger.WarnFormat("Application state {0}. Expected ApplicationStatus.Started.", this.application.Status);
	        }
	    }

	    /// <summary>
	    /// Sleeps on every (N+1)th call, where N is AlarmsToPauseAfter. With N = 3 and TimeToPause
	    /// = 200, calls 1 to 3 pass and call 4 sleeps 200 ms and resets the count.
	    /// </summary>
	    private void PauseIfNeeded()
		{
			if (this.alarmsToPauseAfter == 0)
				return;

			++this.currentCount;
			if (this.currentCount > this.alarmsToPauseAfter)
			{
				this.currentCount = 0;
				Thread.Sleep(this.timeToPause);
			}
		}
		
		#endregion
	}
}
