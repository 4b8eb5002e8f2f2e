using System;
using System.Globalization;

namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// Reads the expiry date a licence status carries in place of a status code, written as the number yyyyMMdd
    /// (the code gives no encoding; this one is ours).
    /// </summary>
    public class DateConverter
    {
        public DateTime Convert(long value)
        {
            return DateTime.ParseExact(value.ToString(CultureInfo.InvariantCulture), "yyyyMMdd", CultureInfo.InvariantCulture);
        }
    }
}
