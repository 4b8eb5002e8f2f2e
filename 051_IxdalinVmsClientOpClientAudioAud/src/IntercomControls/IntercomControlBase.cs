/*
 * Base for intercom modes that turns the Enabled flag into Enable and Disable calls. Enabling
 * twice throws InvalidOperationException, while disabling an already disabled control does
 * nothing; the flag is set only after Enable returns.
 */
using System;

namespace Ixdalin.Vms.Client.OpClient.Audio.AudioIntercom.IntercomControls
{
	internal interface IIntercomControl
	{
		bool Enabled { get; set; }
	}

	internal abstract class IntercomControlBase : IIntercomControl
	{
		private bool isEnabled;

		bool IIntercomControl.Enabled
		{
			get
			{
				return isEnabled;
			}
			set
			{
				if (value)
				{
					if (isEnabled)
					{
						throw new InvalidOperationException("IntercomControl already enabled");
					}
					Enable();
					isEnabled = true;
				}
				else if (isEnabled)
				{
					isEnabled = false;
					Disable();
				}
			}
		}

		protected abstract void Enable();

		protected abstract void Disable();
	}

}
