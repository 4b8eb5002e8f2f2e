using System;
using System.Net;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl
{
    /// <summary>
    /// A tile could not be fetched; with the HTTP status the tile server answered, when it answered.
    /// </summary>
    public class TileRequestException : Exception
    {
        public TileRequestException(string message, HttpStatusCode httpStatusCode) : base(message)
        {
            HttpStatusCode = httpStatusCode;
        }

        public TileRequestException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public HttpStatusCode? HttpStatusCode { get; }
    }
}
