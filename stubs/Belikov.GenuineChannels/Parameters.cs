// Stand-in for Belikov.GenuineChannels: the parameters of a transport context, set from the channel's properties
// (by name) and through IParameterProvider. A time is a TimeSpan or a number of milliseconds. Defaults: calls time out
// after 120 s, a reconnection tries 3 times 500 ms apart within 10 s, each try waiting up to 5 s for the socket,
// messages of any size.
using System;
using System.Collections;
using System.Globalization;

namespace Belikov.GenuineChannels.Parameters
{
    public enum GenuineParameter
    {
        /// <summary>How long a call waits for its answer.</summary>
        InvocationTimeout,
        /// <summary>How long a reconnection try waits for the socket to connect.</summary>
        ConnectTimeout,
        ReconnectionTries,
        SleepBetweenReconnections,
        /// <summary>How long a reconnection may take in all.</summary>
        MaxTimeSpanToReconnect,
        /// <summary>The largest request or answer, in bytes.</summary>
        MaxContentSize,
    }

    public interface IParameterProvider
    {
        object this[GenuineParameter parameter] { get; set; }
    }

    internal sealed class ParameterProvider : IParameterProvider
    {
        private readonly Hashtable values = Hashtable.Synchronized(new Hashtable
        {
            { GenuineParameter.InvocationTimeout, TimeSpan.FromSeconds(120) },
            { GenuineParameter.ConnectTimeout, TimeSpan.FromSeconds(5) },
            { GenuineParameter.ReconnectionTries, 3 },
            { GenuineParameter.SleepBetweenReconnections, TimeSpan.FromMilliseconds(500) },
            { GenuineParameter.MaxTimeSpanToReconnect, TimeSpan.FromSeconds(10) },
            { GenuineParameter.MaxContentSize, int.MaxValue },
        });

        public object this[GenuineParameter parameter]
        {
            get { return values[parameter]; }
            set { values[parameter] = value; }
        }

        /// <summary>Sets the parameter of that name; other names are ignored.</summary>
        internal void Set(string name, object value)
        {
            if (Enum.TryParse(name, true, out GenuineParameter parameter))
                values[parameter] = value;
        }

        internal TimeSpan GetTimeSpan(GenuineParameter parameter)
        {
            object value = values[parameter];
            return value is TimeSpan time ? time : TimeSpan.FromMilliseconds(Convert.ToDouble(value, CultureInfo.InvariantCulture));
        }

        internal int GetInt(GenuineParameter parameter) => Convert.ToInt32(values[parameter], CultureInfo.InvariantCulture);
    }
}
