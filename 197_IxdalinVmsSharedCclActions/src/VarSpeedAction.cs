/*
 * Handles the varspeed command: it resolves a dome camera from parameter 0, then drives pan, tilt,
 * zoom, focus and iris through a shared dome camera manager. Parameter 4 is a bit-coded function
 * code, and zero stops everything. Otherwise Ptz, Focus and Iris each check that code and act only
 * on their own bits. The three handlers are virtual so that a subclass can change the scaling.
 */
using System;
using Ixdalin.Vms.Shared.CclParser;
using Ixdalin.Vms.SDK;
using Ixdalin.IoCServiceProvider;

namespace Ixdalin.Vms.Shared.CclActions
{
	/// <summary>
	/// This Action class implements behavior for the 
	/// "varspeed" Command.
	/// </summary>
	public class VarSpeedAction : ICmdAction
	{
		private static IDomeCameraManager domeCameraManagerVar;

		/// <summary>
		/// Resolved from the service provider on first access and cached in a static field, so all
		/// instances share one manager.
		/// </summary>
		protected static IDomeCameraManager DomeCameraManager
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
		/// Bit flags tested against parameter 4; a code of AllOff (0) makes Execute stop the camera
		/// instead of calling the handlers.
		/// </summary>
		private const int AllOff = 0;
		protected const int PanRight = 1;
		protected const int PanLeft = 2;
		protected const int TiltDown = 4;
		protected const int TiltUp = 8;
		protected const int ZoomOut = 16;
		protected const int ZoomIn = 32;
		protected const int FocusNear = 64;
		protected const int FocusFar = 128;
		protected const int IrisClose = 256;
		protected const int IrisOpen = 512;

		/// <summary>
		/// Execute Method is implemented from the 
		/// ICmdAction interface.
		/// </summary>
		public void Execute (ICclCommand cmd)
		{
			DomeCamera dome =
				DomeCameraManager.GetDomeCameraByLogicalNumber (
					cmd.Params [0]);

			if (dome.IsNull) {
				throw new InvalidCameraException ();
			}

			if (cmd.Params [4] == 0) {
				StopPTZ (dome);
				return;
			}

			Ptz (cmd, dome);
			Focus (cmd, dome);
			Iris (cmd, dome);
		}

		private static void StopPTZ (DomeCamera dome)
		{
			DomeCameraManager.PanTiltZoom (dome, 0, 0, 0);
			DomeCameraManager.Iris (dome, 0);
			DomeCameraManager.Focus (dome, 0);
		}

		protected virtual void Iris (ICclCommand cmd, DomeCamera dome)
		{
			int irisCode = cmd.Params [4];

			// Only an exact code of 256 or 512 is acted on, so a combined code such as 8 | 512
			// leaves the iris alone; close runs at -50 and open at +50.
			if (irisCode != IrisClose && irisCode != IrisOpen) {
				return;
			}

			int speed = irisCode == IrisClose ? -50 : 50;
			DomeCameraManager.Iris (dome, speed);
		}

		protected virtual void Focus (ICclCommand cmd, DomeCamera dome)
		{
			int focusCode = cmd.Params [4];

			if (focusCode != FocusFar && focusCode != FocusNear) {
				return;
			}
			int speed = focusCode == FocusFar ? -50 : 50;
			DomeCameraManager.Focus (dome, speed);
		}

		protected virtual void Ptz (ICclCommand cmd, DomeCamera dome)
		{
			int panSpeed = 0;
			int tiltSpeed = 0;
			int zoomSpeed = 0;

			int ptzFunctionCode = cmd.Params [4];

			if (!IsPtzFunction (ptzFunctionCode)) {
				return;
			}

			if ((ptzFunctionCode & PanRight) > 0) {
				// Speeds are scaled by 100 over the value of ZoomOut (16), e.g. 8 * 100 / 16 = 50
				// with integer division. When opposing bits are both set the later test wins, so
				// left beats right, down beats up and in beats out.
				panSpeed = cmd.Params [1] * 100 / ZoomOut;
			}
			if ((ptzFunctionCode & PanLeft) > 0) {
				panSpeed = -cmd.Params [1] * 100 / ZoomOut;
			}
			if ((ptzFunctionCode & TiltUp) > 0) {
				tiltSpeed = cmd.Params [2] * 100 / ZoomOut;
			}
			if ((ptzFunctionCode & TiltDown) > 0) {
				tiltSpeed = -cmd.Params [2] * 100 / ZoomOut;
			}
			if ((ptzFunctionCode & ZoomOut) > 0) {
				zoomSpeed = -cmd.Params [3] * 100 / ZoomOut;
			}
			if ((ptzFunctionCode & ZoomIn) > 0) {
				zoomSpeed = cmd.Params [3] * 100 / ZoomOut;
			}

			DomeCameraManager.PanTiltZoom (dome, panSpeed, tiltSpeed, zoomSpeed);
		}

		protected static bool IsPtzFunction (int functionCode)
		{
			// True when any of the six pan, tilt or zoom bits is set, whatever the focus or iris
			// bits are.
			const int USE_PTZ = PanRight | PanLeft | TiltDown
			                     | TiltUp | ZoomOut | ZoomIn;
			return (functionCode & USE_PTZ) > 0;
		}
	}
}
