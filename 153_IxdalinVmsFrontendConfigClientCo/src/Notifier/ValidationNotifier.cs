using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ixdalin.Vms.Frontend.ConfigClient.Common.Notifier
{
    /// <summary>
    /// Binds a device editor's text box to a property of the edited object: while active, typing reports a
    /// user change through the DataChangedNotifier, and when the box is validated the text is checked by the
    /// Validate handlers and, if they accept it, written through the PropertySetter.
    /// </summary>
    public class ValidationNotifier
    {
        private readonly TextBox textBox;
        private readonly DataChangedNotifier dataChangedNotifier;
        private bool active;

        public ValidationNotifier(TextBox textBox, DataChangedNotifier dataChangedNotifier)
        {
            this.textBox = textBox;
            this.dataChangedNotifier = dataChangedNotifier;
            textBox.TextChanged += OnTextChanged;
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
            active = true;
        }

        public void Deactivate()
        {
            active = false;
        }

        private bool Changed
        {
            get { return active && textBox.Text != PropertyGetter(); }
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            if (Changed)
            {
                dataChangedNotifier.RaiseDataChanged(textBox, new DataChangedEventArgs(DataChangedAction.UserBased));
            }
        }

        private void OnValidating(object sender, CancelEventArgs e)
        {
            if (!Changed)
            {
                return;
            }
            var args = new ValidateEventArgs(textBox.Text);
            Validate?.Invoke(textBox, args);
            if (!args.Result)
            {
                e.Cancel = true;
                return;
            }
            PropertySetter(textBox.Text);
            dataChangedNotifier.RaiseDataChanged(textBox, new DataChangedEventArgs(DataChangedAction.UpdateTree));
        }
    }

    /// <summary>
    /// The text to check; a handler sets Result to false to refuse it.
    /// </summary>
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
