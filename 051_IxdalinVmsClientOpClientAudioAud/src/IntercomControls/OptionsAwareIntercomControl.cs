/*
 * Chooses between the half-duplex and full-duplex intercom controls according to the user option
 * AudioIntercomUseFullDuplex and forwards enabling and disabling to the chosen one. The choice is
 * made at construction and again whenever the option changes.
 */
using Ixdalin.Vms.Client.OpClient.UserOptions;
using log4net;
using System;

namespace Ixdalin.Vms.Client.OpClient.Audio.AudioIntercom.IntercomControls
{
	internal class OptionsAwareIntercomControl : IntercomControlBase
	{
		private readonly IIntercomControl halfDuplexIntercomControl;

		private readonly IIntercomControl fullDuplexIntercomControl;

		private IIntercomControl currentControl;

		private readonly ILog logger = LogManager.GetLogger(typeof(OptionsAwareIntercomControl));

		private OptionsAwareIntercomControl(IUserOptions userOptions, IIntercomControl halfDuplexIntercomControl, IIntercomControl fullDuplexIntercomControl)
		{
			this.halfDuplexIntercomControl = halfDuplexIntercomControl;
			this.fullDuplexIntercomControl = fullDuplexIntercomControl;
			currentControl = GetService(userOptions);
			userOptions.AudioIntercomUseFullDuplexChanged += userOptions_AudioIntercomUseFullDuplexChanged;
		}

		private void userOptions_AudioIntercomUseFullDuplexChanged(object sender, EventArgs e)
		{
			// If the intercom is on when the option changes, the old mode is switched off before
			// the swap and the new mode switched on after it, so the intercom stays on but runs in
			// the new mode; when it is off, only the choice is swapped.
			if (((IIntercomControl)this).Enabled)
			{
				currentControl.Enabled = false;
			}
			currentControl = GetService((IUserOptions)sender);
			if (((IIntercomControl)this).Enabled)
			{
				currentControl.Enabled = true;
			}
		}

		private IIntercomControl GetService(IUserOptions userOptions)
		{
			if (!userOptions.AudioIntercomUseFullDuplex)
			{
				return halfDuplexIntercomControl;
			}
			return fullDuplexIntercomControl;
		}

		protected override void Enable()
		{
			logger.Debug("AudioIntercom Enabled");
			currentControl.Enabled = true;
		}

		protected override void Disable()
		{
			logger.Debug("AudioIntercom Disable");
			currentControl.Enabled = false;
		}
	}

}
