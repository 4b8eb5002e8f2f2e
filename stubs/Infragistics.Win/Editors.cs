// Stand-in for the Infragistics control suite (Infragistics.Win.UltraWinEditors): each editor is built on the Windows
// Forms control that does the same work - UltraTextEditor on TextBox, UltraComboEditor on ComboBox, UltraCheckEditor on
// CheckBox, UltraNumericEditor on NumericUpDown, UltraDateTimeEditor on DateTimePicker, UltraPictureBox on PictureBox -
// and UltraOptionSet shows its value list items as radio buttons.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    /// <summary>
    /// Editor controls built on the Windows Forms control that does the same work. Each one keeps
    /// its Appearance in an AppearanceHolder, maps Value onto the base control's text, selected
    /// item or number, and raises ValueChanged from the base control's own change event.
    /// UltraOptionSet rebuilds one radio button per value list item whenever its item collection
    /// changes. It uses a syncing counter so that setting CheckedIndex updates the buttons without
    /// their CheckedChanged handlers setting it again.
    /// </summary>
    public class EditorButton
    {
        public string Key { get; set; }
        public Appearance Appearance { get; set; } = new Appearance();
        public Appearance PressedAppearance { get; set; } = new Appearance();
        public UIElementButtonStyle ButtonStyle { get; set; }
    }

    public class EditorButtonsCollection : List<EditorButton> { }

    public class UltraTextEditor : TextBox, ISupportInitialize
    {
        private readonly AppearanceHolder appearance;

        public UltraTextEditor()
        {
            appearance = new AppearanceHolder(this);
            TextChanged += (s, e) => ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler ValueChanged;

        public Appearance Appearance { get { return appearance.Value; } set { appearance.Value = value; } }
        /// <summary>
        /// Buttons added to ButtonsLeft or ButtonsRight are never shown in this stub, while the
        /// Infragistics editor draws them beside the text.
        /// </summary>
        public EditorButtonsCollection ButtonsLeft { get; } = new EditorButtonsCollection();
        public EditorButtonsCollection ButtonsRight { get; } = new EditorButtonsCollection();
        public bool UseAppStyling { get; set; }
        public void BeginInit() { }
        public void EndInit() { }

        public object Value
        {
            get { return Text; }
            set { Text = value == null ? string.Empty : value.ToString(); }
        }

        public new UIElementBorderStyle BorderStyle
        {
            get { return borderStyle; }
            set { borderStyle = value; base.BorderStyle = value == UIElementBorderStyle.None ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }
        private UIElementBorderStyle borderStyle;

        public void ResetPasswordChar() { PasswordChar = '\0'; }
    }

    public class UltraComboEditor : ComboBox
    {
        private readonly AppearanceHolder appearance;

        public UltraComboEditor()
        {
            appearance = new AppearanceHolder(this);
            base.DropDownStyle = ComboBoxStyle.DropDownList;
            SelectedIndexChanged += (s, e) =>
            {
                OnSelectionChanged(e);
                ValueChanged?.Invoke(this, EventArgs.Empty);
            };
        }

        public event EventHandler SelectionChanged;

        protected virtual void OnSelectionChanged(EventArgs e) { SelectionChanged?.Invoke(this, e); }

        public event EventHandler ValueChanged;

        public int DropDownListWidth { get { return DropDownWidth; } set { if (value > 0) DropDownWidth = value; } }
        public bool Nullable { get; set; } = true;

        /// <summary>The selected value list item.</summary>
        public new ValueListItem SelectedItem { get { return base.SelectedItem as ValueListItem; } set { base.SelectedItem = value; } }

        public Appearance Appearance { get { return appearance.Value; } set { appearance.Value = value; } }
        public Appearance ButtonAppearance { get; set; } = new Appearance();
        public Appearance ItemAppearance { get; set; } = new Appearance();
        /// <summary>
        /// The draw filter is only stored here and is never called while painting, unlike
        /// Infragistics, which hands UI elements to it as it draws.
        /// </summary>
        public IUIElementDrawFilter DrawFilter { get; set; }
        public bool UseAppStyling { get; set; }

        public new DropDownStyle DropDownStyle
        {
            get { return base.DropDownStyle == ComboBoxStyle.DropDownList ? DropDownStyle.DropDownList : DropDownStyle.DropDown; }
            set { base.DropDownStyle = value == DropDownStyle.DropDown ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList; }
        }

        /// <summary>The data value of the selected item (or the selected item itself when it is not a value list item).</summary>
        public object Value
        {
            get { return base.SelectedItem is ValueListItem item ? item.DataValue : base.SelectedItem; }
            set
            {
                foreach (var candidate in Items)
                {
                    if (candidate is ValueListItem item ? Equals(item.DataValue, value) : Equals(candidate, value))
                    {
                        base.SelectedItem = candidate;
                        return;
                    }
                }
                SelectedIndex = -1;
            }
        }

    }

    public class UltraCheckEditor : CheckBox, ISupportInitialize
    {
        private readonly AppearanceHolder appearance;

        public UltraCheckEditor()
        {
            appearance = new AppearanceHolder(this);
        }

        public new Appearance Appearance { get { return appearance.Value; } set { appearance.Value = value; } }
        public GlyphInfoBase GlyphInfo { get; set; }
        public Color BackColorInternal { get { return BackColor; } set { BackColor = value; } }
        public bool UseAppStyling { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class UltraNumericEditor : NumericUpDown
    {
        private readonly AppearanceHolder appearance;

        public UltraNumericEditor()
        {
            appearance = new AppearanceHolder(this);
        }

        public Appearance Appearance { get { return appearance.Value; } set { appearance.Value = value; } }
        public Appearance ButtonAppearance { get; set; } = new Appearance();
        public char PromptChar { get; set; }
        /// <summary>
        /// In this stub MaskInput, PromptChar and MaskDisplayMode are only stored, so NumericUpDown
        /// shows no mask, whereas the Infragistics editor formats its input by the mask.
        /// </summary>
        public string MaskInput { get; set; }
        public UltraWinMaskedEdit.MaskMode MaskDisplayMode { get; set; }
        public string NullText { get; set; }
        public bool Nullable { get; set; }
        public ShowInkButton ShowInkButton { get; set; }
        public ButtonDisplayStyle SpinButtonDisplayStyle { get; set; }

        /// <summary>The value as an int; DBNull when the editor is Nullable and its text is empty.</summary>
        public new object Value
        {
            get { return Nullable && Text.Trim().Length == 0 ? DBNull.Value : (int)base.Value; }
            set
            {
                if (value == null || value is DBNull) { Text = string.Empty; return; }
                base.Value = Convert.ToDecimal(value);
                UpdateEditText();
            }
        }

        public object MaxValue
        {
            get { return Maximum; }
            set { Maximum = Convert.ToDecimal(value); }
        }

        public object MinValue
        {
            get { return Minimum; }
            set { Minimum = Convert.ToDecimal(value); }
        }

        public new UIElementBorderStyle BorderStyle
        {
            get { return borderStyle; }
            set { borderStyle = value; base.BorderStyle = value == UIElementBorderStyle.None ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }
        private UIElementBorderStyle borderStyle;
    }

    public class UltraDateTimeEditor : DateTimePicker
    {
        private readonly AppearanceHolder appearance;

        public UltraDateTimeEditor()
        {
            appearance = new AppearanceHolder(this);
        }

        public Appearance Appearance { get { return appearance.Value; } set { appearance.Value = value; } }
        public Appearance ButtonAppearance { get; set; } = new Appearance();
        public UltraWinMaskedEdit.AutoFillDate AutoFillDate { get; set; }
        public UltraWinMaskedEdit.AutoFillTime AutoFillTime { get; set; }
        public ButtonDisplayStyle DropDownButtonDisplayStyle { get; set; }
        public ButtonDisplayStyle SpinButtonDisplayStyle { get; set; }
        public string MaskInput { get; set; }

        /// <summary>The date and time shown (the picker's value).</summary>
        public DateTime DateTime { get { return Value; } set { Value = value; } }

        /// <summary>The caret position and selection length in the text being edited (the picker edits field by field: none).</summary>
        public int SelectionStart { get; set; }
        /// <summary>
        /// SelectionLength, like SelectionStart, is a plain stored value in this stub and selects
        /// no text, unlike the Infragistics editor, where both set the selection in the text being
        /// edited.
        /// </summary>
        public int SelectionLength { get; set; }

        /// <summary>The masked editor: its text is the picker's text.</summary>
        public EmbeddableEditorBase Editor => new EditorWithMask { CurrentEditTextSource = () => Text };
    }

    public class UltraPictureBox : PictureBox
    {
        public Color BorderShadowColor { get; set; }
        public new object Image { get { return base.Image; } set { base.Image = value as Image; } }
    }

    /// <summary>Shows its items as radio buttons; the checked one is the set's value.</summary>
    public class UltraOptionSet : Panel, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }

        private readonly AppearanceHolder appearance;
        private readonly OptionItems items;
        private int checkedIndex = -1;
        private int syncing;

        public UltraOptionSet()
        {
            appearance = new AppearanceHolder(this);
            items = new OptionItems(this);
            ItemSpacingVertical = 4;
        }

        public event EventHandler ValueChanged;

        public Appearance Appearance { get { return appearance.Value; } set { appearance.Value = value; } }
        public Appearance ItemAppearance { get; set; } = new Appearance();
        public ValueListItemsCollection Items { get { return items.Values; } }
        public GlyphInfoBase GlyphInfo { get; set; }
        public int ItemSpacingVertical { get; set; }
        public int ItemSpacingHorizontal { get; set; }
        public int TextIndentation { get; set; }
        public Point ItemOrigin { get; set; }
        public DefaultableBoolean UseFlatMode { get; set; }
        public bool UseAppStyling { get; set; }
        public Color BackColorInternal { get { return BackColor; } set { BackColor = value; } }
        /// <summary>
        /// This border style is only stored and no border is drawn in this stub, while the
        /// Infragistics option set draws the chosen border.
        /// </summary>
        public new UIElementBorderStyle BorderStyle { get; set; }

        public int CheckedIndex
        {
            get { return checkedIndex; }
            set
            {
                if (value < -1 || value >= items.Values.Count) value = -1;
                if (checkedIndex == value) return;
                checkedIndex = value;
                syncing++;
                try
                {
                    var buttons = Controls.OfType<RadioButton>().ToList();
                    for (var i = 0; i < buttons.Count; i++) buttons[i].Checked = i == value;
                }
                finally
                {
                    syncing--;
                }
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public ValueListItem CheckedItem
        {
            get { return checkedIndex >= 0 ? items.Values[checkedIndex] : null; }
            set { CheckedIndex = value == null ? -1 : items.Values.IndexOf(value); }
        }

        public object Value
        {
            get { return CheckedItem?.DataValue; }
            set { CheckedItem = items.Values.Cast<ValueListItem>().FirstOrDefault(i => Equals(i.DataValue, value)); }
        }

        internal void Rebuild()
        {
            SuspendLayout();
            foreach (var button in Controls.OfType<RadioButton>().ToList())
            {
                Controls.Remove(button);
                button.Dispose();
            }
            var y = ItemOrigin.Y;
            var x = ItemOrigin.X;
            var index = 0;
            foreach (ValueListItem item in items.Values)
            {
                var i = index++;
                var button = new RadioButton { Text = item.DisplayText, AutoSize = true, Location = new Point(x, y), Checked = i == checkedIndex, Tag = item };
                button.CheckedChanged += (s, e) =>
                {
                    if (syncing == 0 && ((RadioButton)s).Checked) CheckedIndex = i;
                };
                Controls.Add(button);
                y += button.PreferredSize.Height + ItemSpacingVertical;
            }
            if (checkedIndex >= items.Values.Count) checkedIndex = -1;
            ResumeLayout();
        }

        private sealed class OptionItems
        {
            public OptionItems(UltraOptionSet owner)
            {
                var list = new ValueList();
                Values = list.ValueListItems;
                Values.Changed += (s, e) => owner.Rebuild();
            }

            public ValueListItemsCollection Values { get; }
        }
    }

    public class UltraFormattedTextEditor : Control
    {
        private readonly AppearanceHolder appearance;

        public UltraFormattedTextEditor()
        {
            appearance = new AppearanceHolder(this);
        }

        public Appearance Appearance { get { return appearance.Value; } set { appearance.Value = value; } }
        public UIElementBorderStyle BorderStyle { get; set; }
        public EditorButtonsCollection ButtonsLeft { get; } = new EditorButtonsCollection();
        public EditorButtonsCollection ButtonsRight { get; } = new EditorButtonsCollection();
        public UltraWinScrollBar.ScrollBarLook ScrollBarLook { get; } = new UltraWinScrollBar.ScrollBarLook();
    }

    /// <summary>Adds a value list item (a data value shown with its text) to an editor's items.</summary>
    public static class ComboItemsExtensions
    {
        public static ValueListItem Add(this ComboBox.ObjectCollection items, object dataValue, string displayText)
        {
            var item = new ValueListItem(dataValue, displayText);
            items.Add(item);
            return item;
        }
    }
}
