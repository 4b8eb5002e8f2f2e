/*
 * Creates a scan engine for a category and target type, feeding a consumer.
 */
using System;
using System.Threading;

namespace Ixdalin.Vms.Client.ConfigClient.Scan
{
    public interface IScanEngineFactory
    {
        IDisposable Create(DeviceCategory deviceCategory, Type targetType, IScanResultConsumer consumer, SynchronizationContext context);
    }
}
