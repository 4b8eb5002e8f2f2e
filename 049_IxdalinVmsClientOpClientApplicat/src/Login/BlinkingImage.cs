/*
 * Shows an image in a PictureBox and makes it flash by toggling the box's visibility on a WinForms
 * timer every 500 ms, starting from the constructor.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Ixdalin.Vms.Client.OpClient.Application.ClientSupport.Login
{
    /// <summary>
    /// Represents an control that controls blinking image.
    /// </summary>
    internal sealed class BlinkingImage
    {
        private const int BlinksNumber = 5;
        private const int BlinkInterval = 500;
        private int nBlinks = BlinksNumber;        
        private readonly Timer timer = new Timer();
        private readonly PictureBox pb;
        private readonly Image img;        

        internal BlinkingImage(PictureBox pb, Image img)
        {
            this.pb = pb;
            this.img = img;
            StartBlinking();
        }        

        private void StartBlinking()
        {
            pb.Image = img;       
            timer.Interval = BlinkInterval;
            void OnTick(object sender, System.EventArgs args)
            {
                // The post-decrement lets six ticks through (checks 5 down to 0), so visibility
                // flips six times, about three seconds, and ends as it began; the last tick stops
                // the timer, resets the counter and unsubscribes before flipping.
                if (nBlinks-- == 0)
                {
                    timer.Stop();
                    nBlinks = BlinksNumber;
                    timer.Tick -= OnTick;
                }

                pb.Visible = !pb.Visible;
            };

            timer.Tick += OnTick;
            timer.Start();
        }
    }
}
