using System;
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.Vms.Shared.Keyboard.DisplayGraphic;

namespace Ixdalin.Vms.Shared.Keyboard.Services
{
    /// <summary>
    /// An on-screen soft-key panel standing in for a keyboard: the display's lines between the 14 soft keys
    /// (Soft1..Soft7 left, Soft8..Soft14 right, one per three lines). A key sends its soft key to the mode; the
    /// panel holds one mode, so switching back leaves it and closes the panel.
    /// </summary>
    public class PanelMock : Form, ISoftKeyModeSwitcher, IGraphicPrimitives
    {
        private readonly Label[] lines = new Label[AlphaNumericDisplayDrawingContext.Lines];
        private ISoftKeyMode mode;

        public PanelMock()
        {
            Text = "Keyboard";
            var font = new Font(FontFamily.GenericMonospace, 9f);
            int lineHeight = font.Height;
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i] = new Label { Font = font, AutoSize = false, Left = 60, Top = 8 + i * lineHeight, Width = 200, Height = lineHeight };
                Controls.Add(lines[i]);
            }
            for (int row = 0; row < 7; row++)
            {
                AddKey(KeyboardKey.Soft1 + row, 8, 8 + row * 3 * lineHeight, lineHeight);
                AddKey(KeyboardKey.Soft8 + row, 268, 8 + row * 3 * lineHeight, lineHeight);
            }
            ClientSize = new Size(328, 16 + lines.Length * lineHeight);
        }

        public void SetSoftKeyMode(ISoftKeyMode softKeyMode)
        {
            mode = softKeyMode;
        }

        public void WriteLine(int line, string text)
        {
            lines[line].Text = text;
        }

        public void SwitchPrev()
        {
            if (mode != null)
            {
                mode.Leave();
                mode = null;
            }
            Close();
        }

        /// <summary>The panel holds one mode: switching on leaves it and closes the panel, as switching back does.</summary>
        public void SwitchNext()
        {
            SwitchPrev();
        }

        /// <summary>Presses a soft key, as its button does.</summary>
        public void Press(KeyboardKey key)
        {
            if (mode != null)
            {
                mode.OnSoftKey(key);
            }
        }

        private void AddKey(KeyboardKey key, int left, int top, int lineHeight)
        {
            var button = new Button { Text = ((int)key).ToString(), Left = left, Top = top, Width = 44, Height = 3 * lineHeight - 2 };
            button.Click += (sender, e) => Press(key);
            Controls.Add(button);
        }
    }
}
