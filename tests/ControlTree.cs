using System.Collections.Generic;
using System.Windows.Forms;

namespace Ixdalin.Tests
{
    /// <summary>The controls below a control, at any depth (the tests find a dialog's fields by name or type).</summary>
    internal static class ControlTree
    {
        public static IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandChild in Descendants(child))
                {
                    yield return grandChild;
                }
            }
        }
    }
}
