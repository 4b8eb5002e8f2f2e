/*
 * Allows label editing only for items whose tag is a DataObject.
 */
using ObjectRepository;
using Ixdalin.Controls.Toolkit;

namespace Ixdalin.Vms.Config
{
	internal class AllowLabelEditProvider : Ixdalin.Controls.Toolkit.AllowLabelEditProvider
	{
		public bool Allow(object tag)
		{
		    return tag is DataObject;
		}
	}
}
