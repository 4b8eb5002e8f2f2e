/*
 * Drives an intercom control with synthetic mouse events and checks the shared intercom service's
 * state and its Switched events. A left press turns talking on, a right release is ignored, and
 * the left release turns it off, each change being reported once.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Ixdalin.Vms.Client.OpClient.Audio.AudioIntercom.UI;
using Xunit;

namespace Ixdalin.Tests.Intercom
{
    public class IntercomControlTests
    {
        /// <summary>
        /// Invokes the control's protected mouse handler by reflection, which dispatches to the
        /// control's override just as a real click would.
        /// </summary>
        private static void Mouse(Control control, string handler, MouseButtons button)
        {
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new MouseEventArgs(button, 1, 0, 0, 0) });
        }

        [Fact]
        public void Holding_the_left_button_talks_and_the_service_reports_it()
        {
            // The service is a process-wide singleton, and the handler added below is never
            // removed.
            IIntercomButton service = IntercomControlService.Instance;
            var seen = new List<IntercomState>();
            service.Switched += (s, e) => seen.Add(e.State);
            using (var control = new IntercomControl())
            {
                Mouse(control, "OnMouseDown", MouseButtons.Left);
                Assert.Equal(IntercomState.On, service.State);

                // Only the left button ends push-to-talk.
                Mouse(control, "OnMouseUp", MouseButtons.Right);
                Assert.Equal(IntercomState.On, service.State);

                Mouse(control, "OnMouseUp", MouseButtons.Left);
                Assert.Equal(IntercomState.Off, service.State);
                Assert.Equal(new[] { IntercomState.On, IntercomState.Off }, seen.ToArray());
            }
        }
    }
}
