using System.Windows.Forms;

namespace Ixdalin.Controls.EventItemBasedComboBox
{
    /// <summary>
    /// Asks the user for a new entry of the combo box (e.g. in a dialog); an empty string when
    /// the user cancels.
    /// </summary>
    public interface INewEntryProvider
    {
        string GetNewEntry(IWin32Window owner);
    }
}
