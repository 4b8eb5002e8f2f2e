/*
 * Exposes DeviceDetected, DeviceRemoved and DeviceDetected2 as .NET events over a single COM
 * connection point of the wrapped object. The constructor keeps the object as an
 * IConnectionPointContainer. The first handler added to any of the three events calls Init, which
 * finds the connection point and creates the helper list. Every added handler is wrapped in its
 * own sink helper, advised on that one connection point and kept in the shared list with its
 * cookie. When a remove takes out the last helper, or Dispose runs, the connection point is
 * unadvised and released, and the next add starts over with Init. A lock on the instance
 * serializes all of this.
 */
namespace Ixdalin.VideoSDK.Divar700Lib
{
    using System;
    using System.Collections;
    using System.Threading;

    internal sealed class _IOpenDeviceDetectEvents_EventProvider : _IOpenDeviceDetectEvents_Event, IDisposable
    {
        /// <summary>
        /// Never cleared, which lets Init look up the connection point again after a release.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Non-null only between the first add and the last remove or Dispose, and always set or
        /// cleared together with m_aEventSinkHelpers.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Holds the helpers for all three events in the order they were added, each with the one
        /// cookie from its Advise.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Unadvises every attached sink and releases the connection point. SuppressFinalize avoids
        /// a second run by the collector.
        /// </summary>
        public void Dispose()
        {
            Monitor.Enter(this);
            try
            {
                // Both fields are null when no handler is attached, so Dispose before any add, or
                // a second Dispose, skips the work.
                if (this.m_ConnectionPoint != null)
                {
                    if (this.m_aEventSinkHelpers != null)
                    {
                        // Each cookie belongs to one Advise call and is unadvised once before the
                        // connection point itself is released.
                        for (int index = 0; index < this.m_aEventSinkHelpers.Count; index++)
                        {
                            _IOpenDeviceDetectEvents_SinkHelper helper = (_IOpenDeviceDetectEvents_SinkHelper)this.m_aEventSinkHelpers[index];
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        }
                    }
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    // Clearing both fields lets a later add run Init again.
                    this.m_aEventSinkHelpers = null;
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only from an add accessor, under the lock, when m_ConnectionPoint is null.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pCPOut;
            // These bytes make the interface ID given to FindConnectionPoint as riid, which
            // selects the outgoing interface the helpers are advised on.
            Guid riid = new Guid(new byte[] { 0xf2, 0xb0, 160, 0x77, 0xee, 0x20, 0xc5, 0x45, 0xb7, 0x86, 220, 0x79, 0xf8, 13, 9, 0x3d });
            this.m_ConnectionPointContainer.FindConnectionPoint(ref riid, out pCPOut);
            this.m_ConnectionPoint = pCPOut;
            this.m_aEventSinkHelpers = new ArrayList();
        }
        
        public event _IOpenDeviceDetectEvents_DeviceDetectedEventHandler DeviceDetected
        {
            add
            {
                Monitor.Enter(this);
                try
                {
                    // This check makes the first add to any of the three events connect. Later
                    // adds reuse the same connection point.
                    if (this.m_ConnectionPoint == null)
                    {
                        this.Init();
                    }
                    _IOpenDeviceDetectEvents_SinkHelper helper = new _IOpenDeviceDetectEvents_SinkHelper();
                    int cookie;
                    // Advise registers the helper as a sink and yields the cookie. The helper
                    // enters the list only after this succeeds, and if it throws, the finally
                    // releases the lock.
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    // Only this event's delegate field is assigned here, and remove later matches
                    // on that field.
                    helper.m_DeviceDetectedDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
            remove
            {
                Monitor.Enter(this);
                try
                {
                    // With a null list there is nothing to remove. Removing a handler that was
                    // never added also changes nothing, because no helper matches.
                    if (this.m_aEventSinkHelpers != null)
                    {
                        // count is read before RemoveAt, so count <= 1 below still means the list
                        // held only this helper.
                        int count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if (0 < count)
                        {
                            do
                            {
                                _IOpenDeviceDetectEvents_SinkHelper helper = (_IOpenDeviceDetectEvents_SinkHelper)this.m_aEventSinkHelpers[index];
                                // Delegate Equals compares method and target, so a handler added
                                // twice matches its earlier helper first. The break stops after
                                // one removal.
                                if ((helper.m_DeviceDetectedDelegate != null) && helper.m_DeviceDetectedDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if (count <= 1)
                                    {
                                        // Example: with helpers [DeviceDetected, DeviceRemoved,
                                        // DeviceDetected2], removing the DeviceRemoved handler
                                        // sees count 3 and keeps the connection. Only a removal
                                        // that sees count 1 releases it.
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                index++;
                            }
                            while (index < count);
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Same pattern as DeviceDetected, keyed on the helper's DeviceRemoved delegate field.
        /// </summary>
        public event _IOpenDeviceDetectEvents_DeviceRemovedEventHandler DeviceRemoved
        {
            add
            {
                Monitor.Enter(this);
                try
                {
                    if (this.m_ConnectionPoint == null)
                    {
                        this.Init();
                    }
                    _IOpenDeviceDetectEvents_SinkHelper helper = new _IOpenDeviceDetectEvents_SinkHelper();
                    int cookie;
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_DeviceRemovedDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
            remove
            {
                Monitor.Enter(this);
                try
                {
                    if (this.m_aEventSinkHelpers != null)
                    {
                        int count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if (0 < count)
                        {
                            do
                            {
                                _IOpenDeviceDetectEvents_SinkHelper helper = (_IOpenDeviceDetectEvents_SinkHelper)this.m_aEventSinkHelpers[index];
                                // The null check skips helpers whose DeviceRemoved field is empty
                                // before Equals is called on it.
                                if ((helper.m_DeviceRemovedDelegate != null) && helper.m_DeviceRemovedDelegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if (count <= 1)
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                index++;
                            }
                            while (index < count);
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// A third event with the same pattern, keyed on the helper's DeviceDetected2 delegate
        /// field.
        /// </summary>
        public event _IOpenDeviceDetectEvents_DeviceDetected2EventHandler DeviceDetected2
        {
            add
            {
                Monitor.Enter(this);
                try
                {
                    if (this.m_ConnectionPoint == null)
                    {
                        this.Init();
                    }
                    _IOpenDeviceDetectEvents_SinkHelper helper = new _IOpenDeviceDetectEvents_SinkHelper();
                    int cookie;
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_DeviceDetected2Delegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
            remove
            {
                Monitor.Enter(this);
                try
                {
                    if (this.m_aEventSinkHelpers != null)
                    {
                        int count = this.m_aEventSinkHelpers.Count;
                        int index = 0;
                        if (0 < count)
                        {
                            do
                            {
                                _IOpenDeviceDetectEvents_SinkHelper helper = (_IOpenDeviceDetectEvents_SinkHelper)this.m_aEventSinkHelpers[index];
                                if ((helper.m_DeviceDetected2Delegate != null) && helper.m_DeviceDetected2Delegate.Equals(value))
                                {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    // Releasing here and nulling both fields returns the provider
                                    // to its initial state, so a later add to any event
                                    // reconnects.
                                    if (count <= 1)
                                    {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                    }
                                    break;
                                }
                                index++;
                            }
                            while (index < count);
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Only the cast happens here. It throws InvalidCastException if the wrapped object does
        /// not provide IConnectionPointContainer, and no connection point is requested yet.
        /// </summary>
        public _IOpenDeviceDetectEvents_EventProvider(object RCWObject)
        {
            this.m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)RCWObject;
        }
    }
}
