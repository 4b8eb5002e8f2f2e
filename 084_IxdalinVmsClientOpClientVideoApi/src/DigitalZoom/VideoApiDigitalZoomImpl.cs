/*
 * Drives digital zoom on a camera view as a square window over the full image, measured in
 * per-mille. A step of 0 to 10 gives a magnification of 1.35 to that power, and xPerMill/yPerMill
 * hold the window's upper-left corner. Increase, Decrease, Scroll and the ZoomStep setter clamp
 * the corner into the image. All but Scroll raise OnZoomChanged, as does Reset, and every change
 * ends by pushing the window's center and magnification to the view's zoom.
 */
using System;
using Ixdalin.VideoSDK.AxCameoLib;
using Ixdalin.Vms.Client.OpClient.Ptz.DigitalZoomService;
using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;

namespace Ixdalin.Vms.Client.OpClient.VideoApi.DigitalZoom
{
    
    internal sealed class VideoApiDigitalZoomImpl : IDigitalZoom, IDisposable
    {
        public const int MaxDigitalZoomStep = 10;
        /// <summary>
        /// Each step multiplies magnification by this base, so step 10 gives about 20.1 and a
        /// window only 49 per-mille wide.
        /// </summary>
        public const double zoomBase = 1.35;

        public event EventHandler<EventArgs> OnZoomChanged;
        /// <summary>
        /// Current step in 0..MaxDigitalZoomStep; 0 means unzoomed, with the whole image visible.
        /// </summary>
        short digitalZoomStep;
        AxCameo axCameo;

        /// <summary>
        /// left upper position of the digitalZoomWindow on the CamUnitView by 1000
        /// </summary>
        short xPerMill;

        short yPerMill;

        internal VideoApiDigitalZoomImpl(AxCameo axCameo)
        {
            this.axCameo = axCameo;
        }

        public void IncreaseDigitalZoom()
        {
            if(digitalZoomStep == MaxDigitalZoomStep)
            {
                return;
            }
            else if(digitalZoomStep >= MaxDigitalZoomStep)
            {
                digitalZoomStep = MaxDigitalZoomStep;
                return;
            }
            
            // The step is raised first because the offset calculation reads the new step.
            digitalZoomStep++;
            
            xPerMill += IncrementalRelativeOffset();
            yPerMill += IncrementalRelativeOffset();

            CheckBounds ();
            if (OnZoomChanged != null)
            {
                OnZoomChanged(this, new EventArgs());
            }
            DigitalZoom();
        }

        /// <summary>
        /// Shift that keeps the window's center fixed while zooming in one step: new centered
        /// margin minus previous one, e.g. step 0 to 1 gives 129 - 0 = 129, step 1 to 2 gives 225 -
        /// 129 = 96.
        /// </summary>
        private short IncrementalRelativeOffset()
        {
            short incrementalCenterToUpperMarginSingleZoomStep = (short)((1000.0 - 1000.0 / ZoomFaktor()) / 2.0) ;
            short absoluteOffsetAfterZoom = (short) ((1000.0 - 1000.0 / Math.Pow(zoomBase, this.digitalZoomStep - 1)) / 2.0);
            short relativeOffset = (short)((incrementalCenterToUpperMarginSingleZoomStep - absoluteOffsetAfterZoom));
            return relativeOffset;
        }
 
        public void DecreaseDigitalZoom()
        {
            if (digitalZoomStep == 0)
            {
                return;
            }
            else if (digitalZoomStep <= 0)
            {
                digitalZoomStep = 0;
                return;
            }

            digitalZoomStep--;

            xPerMill -= DecrementalRelativeOffset();
            yPerMill -= DecrementalRelativeOffset();

            CheckBounds ();
            if (OnZoomChanged != null)
            {
                OnZoomChanged(this, new EventArgs());
            }
            DigitalZoom();
        }

        /// <summary>
        /// Runs after the step was lowered: previous centered margin minus the new one, e.g.
        /// dropping from 2 to 1 subtracts 225 - 129 = 96 from the corner.
        /// </summary>
        private short DecrementalRelativeOffset()
        {
            short absoluteOffsetAfterZoomMinusOne = (short) ((1000.0 - 1000.0 / Math.Pow(zoomBase, this.digitalZoomStep + 1)) / 2.0);
            short incrementalCenterToUpperMarginSingleZoomStep = (short)((1000.0 - 1000.0 / ZoomFaktor()) / 2.0) ;
            short incrementalOffsetReducedByActualDeviation = (short)((absoluteOffsetAfterZoomMinusOne - incrementalCenterToUpperMarginSingleZoomStep));
            return incrementalOffsetReducedByActualDeviation;
        }

        void DigitalZoom()
        {
            // Any exception from the view or its zoom is caught and ignored, so zoom changes never
            // throw from here.
            try
            {
                Ixdalin.VideoSDK.View view = axCameo.View;
                if (view != null)
                {
                    switch (view.Type)
                    {
                        case Ixdalin.VideoSDK.ViewEnum.Camera:
                            Ixdalin.VideoSDK.GCALib.IZoomView zoom = view.Zoom;

                            // Corner plus half the window width is the window center; at step 1
                            // the width is 740, so a corner of 129 yields 499, passed as 0.499.
                            double incrementalRatioOfVisiblePixel = VisibleViewRatioInPerMill() /2;
                            double xThousandth = (xPerMill + incrementalRatioOfVisiblePixel) / 1000.0;
                            double yThousandth = (yPerMill + incrementalRatioOfVisiblePixel) / 1000.0;
                            if (null == zoom)
                            {
                                break;
                            }

                            zoom.Set(xThousandth, yThousandth, ZoomFaktor () );
                            break;
                        default:
                            break;
                    }
                }
                    // else no view
            }
            catch(Exception)
            {
            }
        }

        private short VisibleViewRatioInPerMill()
        {
            return (short)(1000.0 / ZoomFaktor ());
        }

        /// <summary>
        /// Clamps the corner into 0..(1000 - window width) on both axes, e.g. at step 1 a corner of
        /// 300 becomes 260.
        /// </summary>
        private void CheckBounds()
        {
            if(xPerMill < 0)
            {
                xPerMill = 0;
            }
            if (yPerMill < 0)
            {
                yPerMill = 0;
            }
            if(xPerMill > 1000 - VisibleViewRatioInPerMill())
            {
                xPerMill = (short)(1000 - VisibleViewRatioInPerMill());
            }
            if (yPerMill > 1000 - VisibleViewRatioInPerMill())
            {
                yPerMill = (short)(1000 - VisibleViewRatioInPerMill());
            }
        }

        private double ZoomFaktor()
        {
            return Math.Pow(zoomBase, this.digitalZoomStep);
        }
 
        public void ResetDigitalZoom()
        {
            this.digitalZoomStep = 0;
            xPerMill = 0;
            yPerMill = 0;
            if (OnZoomChanged != null)
            {
                OnZoomChanged(this, new EventArgs());
            }
            DigitalZoom();
        }

        public void Scroll(int dX, int dY)
        {
            if (digitalZoomStep == 0)
            {
                return; //You do not scroll on nothing zoomed!
            }

            // Converts a pixel delta into per-mille of the full image by dividing by control size
            // times magnification, e.g. dX 100 on a 500-pixel-wide control at step 1 moves 100000
            // / 675 = 148.
            xPerMill += (short)(dX * 1000 / (axCameo.Width * ZoomFaktor()));
            yPerMill += (short)(dY * 1000 / (axCameo.Height * ZoomFaktor()));

            CheckBounds();
            DigitalZoom();
        }

        public int ZoomStep
        {
            get
            {
                return digitalZoomStep;
            }
            set
            {
                // Out-of-range values are clamped rather than rejected; the corner is not
                // recentered, only clamped against the new window width.
                if(value > MaxDigitalZoomStep)
                {
                    digitalZoomStep = MaxDigitalZoomStep;
                }
                else if (value < 0)
                {
                    digitalZoomStep = 0;
                }
                else
                {
                    digitalZoomStep = (short) value;
                }
                
                CheckBounds();
                if (OnZoomChanged != null)
                {
                    OnZoomChanged(this, new EventArgs());
                }
                DigitalZoom();
            }
        }

        public void SetVisibleRectPermille(ushort XPmille, ushort YPmille, ushort WPmille, ushort HPmille)
        {
            // The corner is converted from center to upper-left and set before ZoomStep, so the
            // setter's bounds check clamps it against the new step's window size.
            xPerMill = (short)(XPmille - WPmille / 2);
            yPerMill = (short)(YPmille - HPmille / 2);
            ZoomStep = CameoViewState.GetZoomStep(WPmille, zoomBase);
        }

        public void GetVisibleRectPermille(out ushort XPmille, out ushort YPmille, out ushort WPmille, out ushort HPmille)
        {
            // Width and height are equal because the window is square in per-mille; the center is
            // the corner plus half of it.
            WPmille = (ushort)VisibleViewRatioInPerMill();
            HPmille = (ushort)VisibleViewRatioInPerMill();
            XPmille = (ushort)(xPerMill + WPmille / 2);
            YPmille = (ushort)(yPerMill + HPmille / 2);
            return;
        }

        public void Dispose()
        {
            return;
        }

    }
}
