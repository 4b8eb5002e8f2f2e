/*
 * Builds the size-limited alarm dictionary that AlarmList uses. It holds two fill fractions, for
 * the first warning and for the level to drop back to, plus a shared performance watcher.
 * CreateDictionary attaches three watchers to a new TresholdDictionary of the requested capacity.
 * The callbacks come from the caller, so the dictionary reports back into AlarmList.
 */
using System;
using System.Collections.Generic;
using Ixdalin.Vms.Shared.Alarms.AlarmInterfaces;
using Ixdalin.Collections.TresholdDictionary;

namespace Ixdalin.Vms.Server.ServerHostPlugins.AlarmService.Impl
{
    class AlarmListDictionaryFactory
    {
        private double tresholdForFirstWarning;
        private double tresholdToDropTo;
        private PerformanceCounterTresholdWatcher pcTresholdWatcher;

        /// <summary>
        /// Takes percentages and converts them to fractions, for example 80 becomes 0.8 and 60
        /// becomes 0.6. Only 0 to 100 pass the check.
        /// </summary>
        public AlarmListDictionaryFactory(int tresholdForFirstWarning, int tresholdToDropTo, 
            PerformanceCounterTresholdWatcher pcTresholdWatcher)
            : this((double) tresholdForFirstWarning / 100, (double) tresholdToDropTo / 100, pcTresholdWatcher)
        {
        }

        //only accessible by UnitTests
        internal AlarmListDictionaryFactory(double tresholdForFirstWarning, double tresholdToDropTo, 
            PerformanceCounterTresholdWatcher pcTresholdWatcher)
        {
            // Each fraction must lie between 0 and 1 inclusive, otherwise ArgumentException is
            // thrown.
            if (TresholdIsValid(tresholdForFirstWarning) == false)
            {
                throw new ArgumentException("Unvalid trashold (tresholdForFirstWarning)");
            }

            this.tresholdForFirstWarning = tresholdForFirstWarning;

            if (TresholdIsValid(tresholdToDropTo) == false)
            {
                throw new ArgumentException("Unvalid trashold (tresholdToDropTo)");
            }

            this.tresholdToDropTo = tresholdToDropTo;

            this.pcTresholdWatcher = pcTresholdWatcher;
        }

        /// <summary>
        /// It should be between zero and one
        /// </summary>
        private static bool TresholdIsValid(double treshold)
        {
            return 0 <= treshold && treshold <= 1;
        }

        internal IDictionary<Guid, IAlarm> CreateDictionary(int maxCount, Action<int> firstWarningHandler, Action<int> secondWarningHandler, Action<IEnumerable<KeyValuePair<Guid, IAlarm>>> droppedAlarmsHandler)
        {
            // Watcher for the first warning, driven by the first-warning fraction and the caller's
            // handler.
            var firstWarningTresholdWatcher = new WarningUpperTresholdWatcher<Guid, IAlarm>(
                                                        this.tresholdForFirstWarning,
                                                        firstWarningHandler);

            // Built with 1.0 as its first value and the drop-to fraction, plus the caller's
            // second-warning and dropped-items callbacks.
            var dropLastWarningTresholdWatcher = new DropOldestTresholdWatcher<Guid, IAlarm>(1.0,
                                                        this.tresholdToDropTo,
                                                        secondWarningHandler,
                                                        droppedAlarmsHandler);

            var tresholdDictionary = new TresholdDictionary<Guid, IAlarm>(maxCount);
            tresholdDictionary.AddTresholdWatcher(firstWarningTresholdWatcher);
            tresholdDictionary.AddTresholdWatcher(dropLastWarningTresholdWatcher);
            // The same performance watcher instance is attached to every dictionary this factory
            // creates.
            tresholdDictionary.AddTresholdWatcher(this.pcTresholdWatcher);
            return tresholdDictionary;
        }
    }
}
