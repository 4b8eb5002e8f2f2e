/*
 * Base for providers that show a modal form and, on OK, read the new entry from it. The form is
 * kept for the provider's lifetime and shown again on each request; subclasses supply only the
 * read-out.
 */
using System.Windows.Forms;

using Ixdalin.Controls.EventItemBasedComboBox;
using Ixdalin.Infrastructure.ArgumentGuard;
using Ixdalin.Utilities;

namespace Ixdalin.HostApplication.Gui
{
    internal abstract class NewEntryProvider : INewEntryProvider
    {
        protected Form providerForm;

        protected NewEntryProvider(Form form)
        {
            ArgumentGuard.VerifyNullObject(form, "form");

            providerForm = form;
        }

        protected abstract string GetNewEntry();

        #region INewEntryProvider Members
        string INewEntryProvider.GetNewEntry(IWin32Window owner)
        {
            var newEntry = string.Empty;
            
            // Any result other than OK gives an empty string, and the abstract GetNewEntry is not
            // called.
            if (providerForm.ShowDialog(owner) == DialogResult.OK)
            {
                newEntry = GetNewEntry();
            }

            return newEntry;
        }
       
        #endregion
    }
}
