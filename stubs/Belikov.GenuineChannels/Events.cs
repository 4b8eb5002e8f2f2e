// Stand-in for Belikov.GenuineChannels: the channel events. GenuineGlobalEventProvider raises them one after another
// on its own thread, in the order the channel reported them. Raised (see Sinks.cs): ConnectionOpened and NewSession,
// ReconnectionProcessStarted, ReconnctionProcessFailed, ConnectionFailed and CONNECTION_LOST. Never raised, since the
// wrapped TcpChannel gives no hook for them: ConnectionClosed (a socket closed by the other side is only seen by the
// next call through it, as a failure), PingFailed (no pings are sent) and LICENSE_ERROR (the stand-in has no licence).
using System;
using System.Collections.Concurrent;
using System.Threading;
using Belikov.GenuineChannels.Logbook;
using Belikov.GenuineChannels.TransportContext;

namespace Belikov.GenuineChannels
{
    public enum GenuineEventType
    {
        ConnectionOpened,
        NewSession,
        ConnectionFailed,
        ConnectionClosed,
        ReconnectionProcessStarted,
        ReconnctionProcessFailed,
        PingFailed,
        CONNECTION_LOST,
        LICENSE_ERROR,
    }

    public class GenuineEventArgs : EventArgs
    {
        internal GenuineEventArgs(GenuineEventType eventType, HostInformation hostInformation)
        {
            EventType = eventType;
            HostInformation = hostInformation;
        }

        public GenuineEventType EventType { get; }

        public HostInformation HostInformation { get; }
    }
}

namespace Belikov.GenuineChannels.DotNetRemotingLayer
{
    public delegate void GenuineChannelsGlobalEventHandler(object sender, GenuineEventArgs e);

    public static class GenuineGlobalEventProvider
    {
        private static readonly BlockingCollection<Tuple<object, GenuineEventArgs>> Pending = new BlockingCollection<Tuple<object, GenuineEventArgs>>();

        static GenuineGlobalEventProvider()
        {
            new Thread(Dispatch) { IsBackground = true, Name = "GenuineGlobalEventProvider" }.Start();
        }

        public static event GenuineChannelsGlobalEventHandler GenuineChannelsGlobalEvent;

        internal static void Fire(object sender, GenuineEventType eventType, HostInformation host)
        {
            GenuineLoggingServices.Write("Event", eventType + " " + host);
            Pending.Add(Tuple.Create(sender, new GenuineEventArgs(eventType, host)));
        }

        private static void Dispatch()
        {
            foreach (var item in Pending.GetConsumingEnumerable())
            {
                GenuineChannelsGlobalEventHandler handlers = GenuineChannelsGlobalEvent;
                if (handlers == null)
                    continue;
                foreach (GenuineChannelsGlobalEventHandler handler in handlers.GetInvocationList())
                {
                    try
                    {
                        handler(item.Item1, item.Item2);
                    }
                    catch (Exception ex)
                    {
                        GenuineLoggingServices.Write("Event", "Handler failed: " + ex);
                    }
                }
            }
        }
    }
}
