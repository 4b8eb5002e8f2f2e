using Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Interfaces;
using Ixdalin.Vms.Frontend.OpClient.Wcf;
using System;

using log4net;
using System.ServiceModel;
using System.Reflection;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    /// <summary>
    /// Performs apply of the initial system's time and date configuration during the first configuration of the VMS system.
    /// </summary>
    public class ApplyBasicSettingsTask : ExecutableTask
    {
        private readonly MainModel mainModel;
        private readonly ISystemSettingsClient systemSettingsClient;
        private readonly ILog logger = LogManager.GetLogger(typeof(ApplyBasicSettingsTask));

        /// <summary>
        /// Creates an instance of  ApplyBasicSettingsTask with given mainModel and systemSettingsClient
        /// </summary>
        /// <param name="mainModel">MainModel structure with new settings must be assigned</param>
        /// <param name="systemSettingsClient">System settings client.</param>
        public ApplyBasicSettingsTask(MainModel mainModel, ISystemSettingsClient systemSettingsClient)
        {
            if (mainModel == null)
            {
                throw new ArgumentNullException("mainModel");
            }
            if (systemSettingsClient == null)
            {
                throw new ArgumentNullException("systemSettingsClient");
            }

            this.mainModel = mainModel;
            this.systemSettingsClient = systemSettingsClient;
        }

        /// <summary>
        /// Apply the initial setting of the system's time and date. 
        /// After successfully applying of the configuration, raises Done("true") event.
        /// In case of error raises Done("false") event. 
        /// </summary>
        protected override void RunImpl()
        {
            // Both start as local now only so the catch handlers can compare them; with no desired
            // time set they stay equal and a lost connection counts as a failure.
            DateTime utcDateExpected;
            DateTime utcDateOnServer;
            
            // Time zone and time servers are applied first in their own try, so any failure there
            // ends the task with false before the clock is touched.
            try
            {
                logger.Debug("Time settings configuration task is started.");

                // Set time zone settings
                if (MainModelDataChangesChecker.IsTimeZoneOrDaylightSavingTimeAdjustmentsChanged(mainModel))
                {
                    // ServerSystemSettings is updated only after the server call returns, so it
                    // keeps reflecting what the server really holds.
                    systemSettingsClient.SetSystemTimeZone(mainModel.SystemSettings.TimeZoneId, mainModel.SystemSettings.DisableDaylightSavingTimeAdjustments);
                    // Update ServerSystemSettings.
                    mainModel.ServerSystemSettings.TimeZoneId = mainModel.SystemSettings.TimeZoneId;
                    mainModel.ServerSystemSettings.DisableDaylightSavingTimeAdjustments = mainModel.SystemSettings.DisableDaylightSavingTimeAdjustments;
                }

                //Set servers for the time synchronization
                if (MainModelDataChangesChecker.IsTimeServersChanged(mainModel))
                {
                    systemSettingsClient.SetTimeServers(mainModel.SystemSettings.TimeServer);

                    // Update ServerSystemSettings.
                    mainModel.ServerSystemSettings.TimeServer = mainModel.SystemSettings.TimeServer;
                }
            }
            catch (Exception e)
            {
                logger.Error(e.Message, e.InnerException);
                RaiseDone(false);
                return;
            }

            // Placeholders for the comparison in the catch handlers; an exception before either is
            // reassigned leaves them equal.
            utcDateExpected = DateTime.Now;
            utcDateOnServer = DateTime.Now;

            try
            {
                // Set date and time
                utcDateOnServer = systemSettingsClient.GetSystemTimeUtc();
                // With no desired time, only the current server time is read and nothing is set.
                if (mainModel.SystemSettings.DateTimeInUtc != null)
                {
                    // set the system time & date as desired
                    utcDateExpected = (DateTime)mainModel.SystemSettings.DateTimeInUtc;
                    // Moving the server clock forward can break the running WCF call, so an
                    // exception here may still mean the time was applied.
                    systemSettingsClient.SetSystemTimeUtc(utcDateExpected);
                }
                logger.Debug("Time settings configuration task is finished.");
                RaiseDone(true);
            }
            catch (CommunicationException communicationException)
            {
                // server returns without result (Could not connect to the remote endpoint), maybe this error is caused by changing date or time on the server. test this:
                if (utcDateOnServer.CompareTo(utcDateExpected) < 0)
                {                    
                    // A connection failure is treated as success only when the requested time is
                    // later than the server time read just before.
                    logger.Info("Time settings: set server date or time greater than current -> cause WCF service time out exception.");
                    RaiseDone(true);
                }
                else
                {
                    logger.Error(communicationException.Message, communicationException.InnerException);
                    RaiseDone(false);
                }   
            }
            catch (TargetInvocationException e)
            {
                // The same rule applies when the proxy wraps the communication failure in a
                // TargetInvocationException.
                if ((e.InnerException is CommunicationException) && utcDateOnServer.CompareTo(utcDateExpected) < 0)
                {
                    logger.Info("Time settings: set server date or time greater than current -> cause WCF service time out exception.");
                    RaiseDone(true);
                }
                else
                {
                    logger.Error(e.Message, e.InnerException);
                    RaiseDone(false);
                }
            }
            catch (Exception exception)
            {
                logger.Error(exception.Message, exception.InnerException);
                RaiseDone(false);
            }
        }
    }
}
