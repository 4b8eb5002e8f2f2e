/*
 * Subclass of VarSpeedAction that keeps its Execute flow and stop handling but replaces the three
 * handlers. Pan and tilt are scaled by 100/15 and zoom by 100/7, each clamped to ±100, while focus
 * and iris test bits rather than exact codes and run at full speed.
 */
using System;
using Ixdalin.Vms.Shared.CclParser;
using Ixdalin.Vms.SDK;

namespace Ixdalin.Vms.Shared.CclActions
{
	public class VarSpeedActionFix : VarSpeedAction
	{
		const int MaxSpeed = 100;

		protected override void Ptz (ICclCommand cmd, DomeCamera dome)
		{
			int panSpeed = 0;
			int tiltSpeed = 0;
			int zoomSpeed = 0;

			int ptzFunctionCode = cmd.Params [4];

			if (!IsPtzFunction (ptzFunctionCode)) {
				return;
			}

			if ((ptzFunctionCode & PanRight) > 0) {
				// A parameter of 15 gives 100, and 20 gives 133, which is clamped to 100; for
				// zoom, 7 gives 100. Opposing bits still resolve to the later test.
				panSpeed = cmd.Params [1] * 100 / 15;
				panSpeed = Math.Min (panSpeed, 100);
			}
			if ((ptzFunctionCode & PanLeft) > 0) {
				panSpeed = -cmd.Params [1] * 100 / 15;
				panSpeed = Math.Max (panSpeed, -100);
			}
			if ((ptzFunctionCode & TiltUp) > 0) {
				tiltSpeed = cmd.Params [2] * 100 / 15;
				tiltSpeed = Math.Min (tiltSpeed, 100);
			}
			if ((ptzFunctionCode & TiltDown) > 0) {
				tiltSpeed = -cmd.Params [2] * 100 / 15;
				tiltSpeed = Math.Max (tiltSpeed, -100);
			}
			if ((ptzFunctionCode & ZoomOut) > 0) {
				zoomSpeed = -cmd.Params [3] * 100 / 7;
				zoomSpeed = Math.Max (zoomSpeed, -100);
			}
			if ((ptzFunctionCode & ZoomIn) > 0) {
				zoomSpeed = cmd.Params [3] * 100 / 7;
				zoomSpeed = Math.Min (zoomSpeed, 100);
			}

			DomeCameraManager.PanTiltZoom (dome, panSpeed, tiltSpeed, zoomSpeed);
		}

		protected override void Iris (ICclCommand cmd, DomeCamera dome)
		{
			int irisCode = cmd.Params [4];

			// Any set iris bit counts even alongside other bits, and if both are set, open (+100)
			// takes precedence over close (-100).
			if ((irisCode & (IrisClose | IrisOpen)) == 0) {
				return;
			}

			int speed = 0;
			if ((irisCode & IrisOpen) != 0) {
				speed = MaxSpeed;
			} else if ((irisCode & IrisClose) != 0) {
				speed = -100;
			}

			DomeCameraManager.Iris (dome, speed);
		}

		protected override void Focus (ICclCommand cmd, DomeCamera dome)
		{
			int focusCode = cmd.Params [4];

			if ((focusCode & (FocusFar | FocusNear)) == 0) {
				return;
			}
			int speed = 0;
			// If both focus bits are set, near (+100) takes precedence over far (-100).
			if ((focusCode & FocusNear) != 0) {
				speed = MaxSpeed;
			} else if ((focusCode & FocusFar) != 0) {
				speed = -100;
			}

			DomeCameraManager.Focus (dome, speed);
		}
	}
}
