/*
 * Receives camera event posts through Web API and validates them. Valid posts are turned into
 * ReceivedVrcEventArgs and handed to the shared events manager. The [Authorize] attribute means
 * callers must pass the Basic authentication set up at startup. An invalid body throws an
 * exception, which RestExceptionLogger records; an event with an unrecognised type is answered
 * with 200 OK but not fired.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter.Events;
using Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter.VrcClients;

namespace Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter.Rest
{
    [Authorize]
    public class TattileListenerController : ApiController
    {
        #region Private Static Fields

        private const string WrongEventDataErrorMessage = "Provided event data is incorrect. Please, check event template and text data.";
        /// <summary>
        /// event_date arrives as yyyy-MM-dd and event_time as HH-mm-ss-fff, with dashes instead of
        /// colons; the two are joined with a single space before parsing.
        /// </summary>
        private const string TimeParseFormat = "yyyy-MM-dd HH-mm-ss-fff";
        
        #endregion

        private readonly ITattileEventsManager eventsManager;

        #region Public Constructor(s)

        public TattileListenerController()
        {
            eventsManager = TattileAdapterServiceHost.EventManager;
        }

        #endregion

        public async Task<HttpResponseMessage> PostAsync(TattileEvent value)
        {
            await Task.Run(() =>
            {
                // ModelState covers the [Required] attributes; the thrown ArgumentException leaves
                // the awaited task and reaches RestExceptionLogger.
                if (!ModelState.IsValid || !value.SerialNumber.HasValue)
                {
                    throw new ArgumentException(WrongEventDataErrorMessage);
                }

                var type = VrcHelper.MapEventType(value.EventType);
                if (type == TattileCameraSignalEventType.Unknown)
                {
                    return;
                }

                // AssumeUniversal reads the camera's timestamp as UTC, and ToUniversalTime
                // converts back from the local time that ParseExact returns, so the sent value is
                // kept; text not matching the format throws FormatException.
                DateTime creationTimeUtc = DateTime.ParseExact(value.EventDate + " " + value.EventTime, TimeParseFormat, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal).ToUniversalTime();

                eventsManager.FireEvent(new ReceivedVrcEventArgs
                                        {
                                            SerialNumber = value.SerialNumber.Value,
                                            LicensePlateString = value.PlateString,
                                            LicensePlateCountry = value.PlateCountry,
                                            EventType = type,
                                            CreationTimeUtc = creationTimeUtc
                                        });
            });

            // This line is reached only when the task finishes without throwing, which includes
            // the dropped Unknown-type case.
            return new HttpResponseMessage(HttpStatusCode.OK);
        }
    }
}
