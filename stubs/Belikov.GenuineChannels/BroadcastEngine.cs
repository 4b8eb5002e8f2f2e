// Stand-in for Belikov.GenuineChannels: the broadcast engine. A Dispatcher's TransparentProxy implements the interface
// it was made for; each call on it is sent to every receiver added, each on a GenuineThreadPool thread. The call
// returns at once if CallIsAsync, else when all receivers answered or ReceiveResultsTimeOut passed, with no result
// (null or the default value): the results are in the ResultCollector handed to BroadcastCallFinishedHandler
// (Succeeded: receiver URI -> return value; Failed: receiver URI -> exception; a receiver that did not answer in
// time has failed). A receiver that fails MaximumNumberOfConsecutiveFailsToExcludeReceiverAutomatically calls in a
// row is removed and BroadcastReceiverHasBeenExcluded raised.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using Belikov.GenuineChannels.Utilities;

namespace Belikov.GenuineChannels.BroadcastEngine
{
    public delegate void BroadcastCallFinishedHandler(Dispatcher dispatcher, IMessage message, ResultCollector resultCollector);

    public delegate void BroadcastReceiverHasBeenExcludedEventHandler(MarshalByRefObject marshalByRefObject, ReceiverInfo receiverInfo);

    public class ReceiverInfo
    {
        internal ReceiverInfo(MarshalByRefObject receiver)
        {
            Receiver = receiver;
            MbrUri = RemotingServices.GetObjectUri(receiver) ?? RuntimeHelpers.GetHashCode(receiver).ToString();
        }

        internal MarshalByRefObject Receiver { get; }

        public string MbrUri { get; }

        /// <summary>Failed calls in a row.</summary>
        public int NumberOfFails { get; internal set; }
    }

    public class ResultCollector
    {
        public Hashtable Succeeded { get; } = new Hashtable();

        public Hashtable Failed { get; } = new Hashtable();
    }

    public class Dispatcher
    {
        // By reference: Equals and GetHashCode of a proxy would be remote calls.
        private readonly Dictionary<MarshalByRefObject, ReceiverInfo> receivers = new Dictionary<MarshalByRefObject, ReceiverInfo>(new SameObject());

        public Dispatcher(Type interfaceToSupport)
        {
            TransparentProxy = new BroadcastProxy(interfaceToSupport, this).GetTransparentProxy();
        }

        public object TransparentProxy { get; }

        public TimeSpan ReceiveResultsTimeOut { get; set; } = TimeSpan.FromSeconds(120);

        public BroadcastCallFinishedHandler BroadcastCallFinishedHandler { get; set; }

        public bool CallIsAsync { get; set; }

        public int MaximumNumberOfConsecutiveFailsToExcludeReceiverAutomatically { get; set; } = 4;

        public event BroadcastReceiverHasBeenExcludedEventHandler BroadcastReceiverHasBeenExcluded;

        public int RecipientsSubscribed
        {
            get { lock (receivers) return receivers.Count; }
        }

        /// <summary>A BroadcastCallFinishedHandler that does nothing.</summary>
        public void AsyncEventStub(Dispatcher dispatcher, IMessage message, ResultCollector resultCollector)
        {
        }

        public void Add(MarshalByRefObject receiver)
        {
            lock (receivers)
            {
                if (!receivers.ContainsKey(receiver))
                    receivers.Add(receiver, new ReceiverInfo(receiver));
            }
        }

        public void Remove(MarshalByRefObject receiver)
        {
            lock (receivers)
                receivers.Remove(receiver);
        }

        private IMessage Broadcast(IMethodCallMessage call)
        {
            ReceiverInfo[] targets;
            lock (receivers)
            {
                targets = new ReceiverInfo[receivers.Count];
                receivers.Values.CopyTo(targets, 0);
            }
            var results = new ResultCollector();
            var answered = new CountdownEvent(targets.Length);
            foreach (ReceiverInfo target in targets)
            {
                GenuineThreadPool.Run(() =>
                {
                    try
                    {
                        object result = call.MethodBase.Invoke(target.Receiver, call.Args);
                        lock (results)
                            results.Succeeded[target.MbrUri] = result;
                    }
                    catch (Exception ex)
                    {
                        lock (results)
                            results.Failed[target.MbrUri] = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                    }
                    answered.Signal();
                });
            }

            Action finish = () =>
            {
                answered.Wait(ReceiveResultsTimeOut);
                var excluded = new List<ReceiverInfo>();
                lock (results)
                {
                    foreach (ReceiverInfo target in targets)
                    {
                        if (results.Succeeded.ContainsKey(target.MbrUri))
                            target.NumberOfFails = 0;
                        else if (Failed(target, results))
                            excluded.Add(target);
                    }
                }
                foreach (ReceiverInfo target in excluded)
                    BroadcastReceiverHasBeenExcluded?.Invoke(target.Receiver, target);
                BroadcastCallFinishedHandler?.Invoke(this, call, results);
            };
            if (CallIsAsync)
                GenuineThreadPool.Run(finish);
            else
                finish();

            Type returnType = (call.MethodBase as MethodInfo)?.ReturnType;
            object returnValue = returnType != null && returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
            return new ReturnMessage(returnValue, null, 0, call.LogicalCallContext, call);
        }

        /// <summary>Counts the failure; true if it excluded the receiver.</summary>
        private bool Failed(ReceiverInfo target, ResultCollector results)
        {
            if (!results.Failed.ContainsKey(target.MbrUri))
                results.Failed[target.MbrUri] = new OperationException("The receiver did not answer within " + ReceiveResultsTimeOut + ".");
            target.NumberOfFails++;
            if (target.NumberOfFails < MaximumNumberOfConsecutiveFailsToExcludeReceiverAutomatically)
                return false;
            lock (receivers)
                return receivers.Remove(target.Receiver);
        }

        private sealed class SameObject : IEqualityComparer<MarshalByRefObject>
        {
            public bool Equals(MarshalByRefObject x, MarshalByRefObject y) => ReferenceEquals(x, y);

            public int GetHashCode(MarshalByRefObject obj) => RuntimeHelpers.GetHashCode(obj);
        }

        private sealed class BroadcastProxy : RealProxy
        {
            private readonly Dispatcher dispatcher;

            internal BroadcastProxy(Type interfaceToSupport, Dispatcher dispatcher) : base(interfaceToSupport)
            {
                this.dispatcher = dispatcher;
            }

            public override IMessage Invoke(IMessage msg) => dispatcher.Broadcast((IMethodCallMessage)msg);
        }
    }
}
