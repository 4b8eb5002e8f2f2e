/*
 * Passes each alarm log call on to a replaceable set of IAlarmLogger instances and supplies the
 * user name. The public overloads take an optional UserInfo or none and turn it into a name
 * string. They then call the explicit interface methods, which loop over the registered loggers in
 * order.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;

namespace Ixdalin.Vms.Server.ServerHostPlugins.AlarmService.Impl
{
    internal class AlarmLoggerMgr : IAlarmLogger
    {
        private IUserNameProvider userNameProvider;
        /// <summary>
        /// Starts empty, so logging is a no-op until Loggers is set.
        /// </summary>
        private IEnumerable<IAlarmLogger> alarmLoggers = new IAlarmLogger[0];

        internal AlarmLoggerMgr(IUserNameProvider userNameProvider)
        {
            if (userNameProvider == null)
            {
                throw new ArgumentNullException("userNameProvider", "Cannot work without IUserNameProvider");
            }
            this.userNameProvider = userNameProvider;
        }

        internal IEnumerable<IAlarmLogger> Loggers
        {
            // A null assignment is stored as an empty array, so the loops never see null.
            set { alarmLoggers = value ?? new IAlarmLogger[0]; }
        }

        void IAlarmLogger.Log(AlarmOperation alarmOperation, IAlarm alarm, string userName)
        {
            // An exception from one logger propagates and the loggers after it are not called.
            foreach (IAlarmLogger logger in alarmLoggers)
            {
                logger.Log(alarmOperation, alarm, userName);
            }
        }

        void IAlarmLogger.Log(AlarmOperation alarmOperation, IEnumerable<IAlarm> alarms, string userName)
        {
            foreach (IAlarmLogger logger in alarmLoggers)
            {
                logger.Log(alarmOperation, alarms, userName);
            }
        }

        /// <summary>
        /// Without UserInfo the provider's current user name is used. Otherwise the name is
        /// formatted, for example name "op1" and group "Operators" give "op1/Operators".
        /// </summary>
        public void Log(AlarmOperation alarmOperation, IAlarm alarm, UserInfo userInfo = null)
        {
            ((IAlarmLogger) this).Log(alarmOperation, alarm, userInfo == null ? userNameProvider.CurrentUserName : GetFormattedUserName(userInfo));
        }

        public void Log(AlarmOperation alarmOperation, IEnumerable<IAlarm> alarms)
        {
            ((IAlarmLogger) this).Log(alarmOperation, alarms, userNameProvider.CurrentUserName);
        }

        /// <summary>
        /// UserInfo must not be null here, since its fields are read directly.
        /// </summary>
        public string GetFormattedUserName(UserInfo userInfo)
        {
            return userInfo.UserName + "/" + userInfo.UserGroup;
        }
    }
}
