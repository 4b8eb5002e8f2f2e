/*
 * Fakes progress on a thread-pool timer by setting a value in equal integer steps from startValue
 * toward maxValue, and stops itself after the last step.
 */
using System.Threading;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.Util
{
   public sealed class ProgressImitationTimer : System.IDisposable
   {
      private readonly Timer timer;
      private int currentStep;

      public ProgressImitationTimer (int interval, int steps, int startValue, int maxValue, System.Action<int> setValue)
      {
         timer = new Timer (d =>
         {
            ++ currentStep;
            if (currentStep <= steps)
            {
               // Multiplying before dividing keeps integer precision: start 0, max 100 and 3 steps
               // give 33, 66, 100. With 0 steps no value is ever set.
               setValue (startValue + (maxValue - startValue) * currentStep / steps);
            }
            else
            {
               timer.Dispose ();
            }
         },
                             null,
                             interval,
                             interval);
      }

      public void Dispose ()
      {
         timer.Dispose ();
      }
   }
}
