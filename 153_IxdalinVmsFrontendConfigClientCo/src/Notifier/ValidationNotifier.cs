using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Notifier
{
    /// <summary>
    /// Writes a text box's text into a data object's property when the text box is validated: a changed text is
    /// offered to the <see cref="Validate"/> handlers, and only when none refuses it is it set and the change
    /// reported through the <see cref="DataChangedNotifier"/>; a refused text is replaced by the stored value.
    /// Without a getter and setter (before <see cref="Activate"/>, after <see cref="Deactivate"/>) it does nothing.
    /// </summary>
    public class ValidationNotifier
    {
        private readonly TextBox textBox;
        private readonly DataChangedNotifier dataChangedNotifier;

        public ValidationNotifier(TextBox textBox, DataChangedNotifier dataChangedNotifier)
        {
            this.textBox = textBox;
            this.dataChangedNotifier = dataChangedNotifier;
            textBox.Validating += OnValidating;
        }

        public ValidationNotifier(TextBox textBox, DataChangedNotifier dataChangedNotifier, EventHandler<ValidateEventArgs> validate)
            : this(textBox, dataChangedNotifier)
        {
            Validate += validate;
        }

        public event EventHandler<ValidateEventArgs> Validate;

        public Func<string> PropertyGetter { get; set; }

        public Action<string> PropertySetter { get; set; }

        public void Activate(Func<string> propertyGetter, Action<string> propertySetter)
        {
            PropertyGetter = propertyGetter;
            PropertySetter = propertySetter;
        }

        public void Deactivate()
        {
            PropertyGetter = null;
            PropertySetter = null;
        }

        private void OnValidating(object sender, CancelEventArgs e)
        {
            if (PropertyGetter == null || PropertySetter == null)
            {
                return;
            }

            string stored = PropertyGetter();
            string text = textBox.Text;
            if (string.Equals(stored, text))
            {
                return;
            }

            var args = new ValidateEventArgs(text);
            Validate?.Invoke(this, args);
            if (!args.Result)
            {
                textBox.Text = stored;
                return;
            }

            PropertySetter(text);
            dataChangedNotifier?.RaiseDataChanged(this, new DataChangedEventArgs(DataChangedAction.UpdateTree));
        }
    }

    /// <summary>The text to validate; a handler that refuses it sets <see cref="Result"/> to false.</summary>
    public class ValidateEventArgs : EventArgs
    {
        public ValidateEventArgs(string text)
        {
            Text = text;
            Result = true;
        }

        public string Text { get; }

        public bool Result { get; set; }
    }
}
