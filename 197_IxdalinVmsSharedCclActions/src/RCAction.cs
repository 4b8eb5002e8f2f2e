/*
 * Carries out the CCL RC remote-control command on a dome camera. The first parameter is the
 * camera number, the second an operation code and the third a data value. Codes 3 to 10 are timed
 * moves that run on the thread pool: each starts a pan, tilt, zoom or focus at a fixed speed,
 * sleeps for a time derived from the data value and then stops, so Execute returns before the
 * movement ends. Other codes switch auxiliary outputs or recall and store presets synchronously.
 */
using System;
using Ixdalin.IoCServiceProvider;
using Ixdalin.Vms.SDK;
using Ixdalin.Vms.Shared.CclParser;
using System.Threading;

namespace Ixdalin.Vms.Shared.CclActions
{
    /// <summary>
    /// Cmd Class Implementation for CCL command "X=RC"
    /// Only available for PTZ cameras
    /// </summary>
    public class RCAction : ICmdAction
    {
        /// <summary>
        /// Static, so the manager resolved on first use is shared with the thread-pool handlers and
        /// every instance.
        /// </summary>
        private static IDomeCameraManager domeCameraManagerVar;

        private static IDomeCameraManager DomeCameraManager
        {
            get
            {
                if (domeCameraManagerVar == null)
                {
                    domeCameraManagerVar = ServiceProvider.GetObject<IDomeCameraManager>();
                }

                return domeCameraManagerVar;
            }
        }

        /// <summary>
        /// Execute the CCL Action
        /// </summary>
        /// <param name="cmd">Object of the CCL command that holds it params</param>
        public void Execute(ICclCommand cmd)
        {
            var dome = DomeCameraManager.GetDomeCameraByLogicalNumber(cmd.Params[0]);
            if (dome.IsNull)
            {
                throw new InvalidCameraException();
            }

            var opCode = cmd.Params[1];
            var data = cmd.Params[2];

            // Codes 3 to 10 with data outside 0 to 15 are dropped without error; for example,
            // opCode 4 with data 20 does nothing.
            if(opCode >= 3 && opCode <= 10)
            {
                if(data >= 0 && data <= 15)
                {
                    HandleTimeCommand(dome, opCode, data);
                }
            }
            else
            {
                // Every code outside 3 to 10, including unknown ones, goes to the aux and preset
                // handler, which ignores anything it does not match.
                HandleAuxAndPrePos(dome, opCode, data);
            }
        }

        private void HandleAuxAndPrePos(DomeCamera dome, int opCode, int data)
        {
            // Code 1 maps data in pairs to auxiliaries 1 to 4. Odd data switches an auxiliary on
            // and the following even value switches it off, so data 9 turns aux 3 on and data 10
            // turns it off. Data such as 3, 4, 7 or 8 matches nothing.
            if (opCode == 1 && data == 1)
            {
                DomeCameraManager.AuxOn(dome, 1);
            }

            if (opCode == 1 && data == 2)
            {
                DomeCameraManager.AuxOff(dome, 1);
            }

            if (opCode == 1 && data == 5)
            {
                DomeCameraManager.AuxOn(dome, 2);
            }

            if (opCode == 1 && data == 6)
            {
                DomeCameraManager.AuxOff(dome, 2);
            }

            if (opCode == 1 && data == 9)
            {
                DomeCameraManager.AuxOn(dome, 3);
            }

            if (opCode == 1 && data == 10)
            {
                DomeCameraManager.AuxOff(dome, 3);
            }

            if (opCode == 1 && data == 13)
            {
                DomeCameraManager.AuxOn(dome, 4);
            }

            if (opCode == 1 && data == 14)
            {
                DomeCameraManager.AuxOff(dome, 4);
            }

            // Code 11 follows the same pattern for auxiliaries 5 to 7; for example, data 5
            // switches aux 6 on.
            if (opCode == 11 && data == 1)
            {
                DomeCameraManager.AuxOn(dome, 5);
            }

            if (opCode == 11 && data == 2)
            {
                DomeCameraManager.AuxOff(dome, 5);
            }

            if (opCode == 11 && data == 5)
            {
                DomeCameraManager.AuxOn(dome, 6);
            }

            if (opCode == 11 && data == 6)
            {
                DomeCameraManager.AuxOff(dome, 6);
            }

            if (opCode == 11 && data == 9)
            {
                DomeCameraManager.AuxOn(dome, 7);
            }

            if (opCode == 11 && data == 10)
            {
                DomeCameraManager.AuxOff(dome, 7);
            }

            // Data is zero-based here, so data 0 recalls preset 1.
            if (opCode == 2)
            {
                DomeCameraManager.MoveToPredefinedPosition(dome, data + 1);
            }

            // Stores the current position with the same plus-one offset, so data 4 saves preset 5.
            if (opCode == 12)
            {
                DomeCameraManager.SavePosition(dome, data + 1);
            }
        }

        private void HandleTimeCommand(DomeCamera dome, int opCode, int data)
        {
            switch (opCode)
            {
                case 3:
                    // The dome and the data value are packed into an object array because the
                    // thread-pool callback receives a single state object.
                    ThreadPool.QueueUserWorkItem(ZoomHandler, new Object[] { dome, data });
                    break;
                case 4:
                    ThreadPool.QueueUserWorkItem(MoveRightHandler, new Object[] { dome, data });
                    break;
                case 5:
                    ThreadPool.QueueUserWorkItem(MoveLeftHandler, new Object[] { dome, data });
                    break;
                case 6:
                    ThreadPool.QueueUserWorkItem(MoveDownHandler, new Object[] { dome, data });
                    break;
                case 7:
                    ThreadPool.QueueUserWorkItem(MoveUpHandler, new Object[] { dome, data });
                    break;
                // Codes 8 and 9 pass the range check but queue no work.
                case 8:
                case 9:
                    break;
                case 10:
                    ThreadPool.QueueUserWorkItem(FocusHandler, new Object[] { dome, data });
                    break;
                default:
                    break;
            }
        }

        private void ZoomHandler(object arg)
        {
            var dome = ((DomeCamera)(((object[])arg)[0]));
            int data = (int)(((object[])arg)[1]);
            // Data 0 to 7 zooms one way for (data + 1) × 500 ms, so data 3 runs for 2000 ms. Data
            // 8 to 15 zooms the other way for (data − 7) × 500 ms, so data 8 lasts 500 ms and data
            // 15 lasts 4000 ms.
            if (data >= 0 && data <= 7)
            {
                DomeCameraManager.PanTiltZoom(dome, 0, 0, 50);
                Thread.Sleep((data + 1) * (500));
            }
            else
            {
                DomeCameraManager.PanTiltZoom(dome, 0, 0, -50);
                Thread.Sleep((data - 7) * (500));
            }
            // A zero speed stops the zoom after the sleep.
            DomeCameraManager.PanTiltZoom(dome, 0, 0, 0);
        }

        private void FocusHandler(object arg)
        {
            var dome = ((DomeCamera)(((object[])arg)[0]));
            var data = (int)(((object[])arg)[1]);
            // The split and timing match the zoom handler, but data 0 to 7 focuses with a negative
            // speed and data 8 to 15 with a positive one.
            if (data >= 0 && data <= 7)
            {
                DomeCameraManager.Focus(dome, -50);
                Thread.Sleep((data + 1) * (500));
            }
            else
            {
                DomeCameraManager.Focus(dome, 50);
                Thread.Sleep((data - 7) * (500));
            }
            DomeCameraManager.Focus(dome, 0);
        }

        private void MoveRightHandler(object arg)
        {
            var dome = ((DomeCamera)(((object[])arg)[0]));
            var data = (int)(((object[])arg)[1]);
            DomeCameraManager.PanTiltZoom(dome, 50, 0, 0);
            // Moves have no direction split, so data 0 to 15 gives 500 to 8000 ms of movement.
            Thread.Sleep((data + 1) * (500));
            DomeCameraManager.PanTiltZoom(dome, 0, 0, 0);
        }

        private void MoveLeftHandler(object arg)
        {
            var dome = ((DomeCamera)(((object[])arg)[0]));
            var data = (int)(((object[])arg)[1]);
            DomeCameraManager.PanTiltZoom(dome, -50, 0, 0);
            Thread.Sleep((data + 1) * (500));
            DomeCameraManager.PanTiltZoom(dome, 0, 0, 0);
        }

        private void MoveUpHandler(object arg)
        {
            var dome = ((DomeCamera)(((object[])arg)[0]));
            var data = (int)(((object[])arg)[1]);
            DomeCameraManager.PanTiltZoom(dome, 0, 50, 0);
            Thread.Sleep((data + 1) * (500));
            DomeCameraManager.PanTiltZoom(dome, 0, 0, 0);
        }

        private void MoveDownHandler(object arg)
        {
            var dome = ((DomeCamera)(((object[])arg)[0]));
            var data = (int)(((object[])arg)[1]);
            DomeCameraManager.PanTiltZoom(dome, 0, -50, 0);
            Thread.Sleep((data + 1) * (500));
            DomeCameraManager.PanTiltZoom(dome, 0, 0, 0);
        }
    }
}
