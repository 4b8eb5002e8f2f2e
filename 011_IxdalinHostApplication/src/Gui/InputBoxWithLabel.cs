/*
 * Wraps a single reusable InputBoxWithLabelForm. Show refills its title, label, image, text and
 * blank rule, shows it modally, and the entered text is read back afterwards.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Ixdalin.HostApplication.Gui
{
    public class InputBoxWithLabel
    {
        #region Constructors

        public InputBoxWithLabel()
        {
            this.form = new InputBoxWithLabelForm();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the text typed into the form's input box, not the label text.
        /// </summary>
        public string Label
        {
            get
            {
                return form.InputText;
            }
        }

        #endregion

        public DialogResult Show(IWin32Window owner, string title, string label, Image image, string defaultInputText, bool allowBlank)
        {
            form.Title = title;
            form.AllowBlank = allowBlank;
            // Setting a different value first makes the next assignment a real change. TextChanged
            // then re-checks OK against AllowBlank, which must already be set, as it is in the
            // line above.
            form.InputText = (defaultInputText ?? string.Empty) + " ";
            form.InputText = defaultInputText ?? string.Empty;
            form.Label = label;
            form.Image = image;

            return form.ShowDialog(owner);
        }

        private readonly InputBoxWithLabelForm form;
    }
}
