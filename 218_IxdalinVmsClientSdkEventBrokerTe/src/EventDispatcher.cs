/*
 * Receives broker events and writes each one to the console in its string form.
 */
using System;
using Ixdalin.Vms.SDK;

namespace Ixdalin.Vms.ClientSdkEventBroker.TestApplication
{
    public class EventDispatcher : EventReceiver
    {
        public override void OnEvent(EventData eventData)
        {
            Console.WriteLine(eventData);
        }
    }
}
