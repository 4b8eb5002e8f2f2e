/*
 * Holds one value of type T. Setting Value to a different value calls the before-callback with old
 * and new values, stores the new value, calls the after-callback, then raises PropertyChanged for
 * "Value". SetWithoutCallback skips both callbacks but still notifies.
 */
namespace Ixdalin.Vms.Frontend.OpClient.ForensicSearch.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    internal class CurrentProperty<T> : INotifyPropertyChanged
    {
        private T currentValue;
        private readonly Action<T, T> onBeforeValueChangedCallback;
        private readonly Action<T> onAfterValueChangedCallback;

        public event PropertyChangedEventHandler PropertyChanged;

        public CurrentProperty(T init, Action<T, T> onBeforeValueChangedCallback, Action<T> onAfterValueChangedCallback = null)
        {
            currentValue = init;
            this.onBeforeValueChangedCallback = onBeforeValueChangedCallback;
            this.onAfterValueChangedCallback = onAfterValueChangedCallback;
        }

        public T Value
        {
            get => currentValue;
            set
            {
                // object.Equals is used here, so assigning an equal value (or null over null) runs
                // no callbacks and raises no notification.
                if (!Equals(currentValue, value))
                {
                    // If this callback throws, the stored value stays unchanged.
                    onBeforeValueChangedCallback?.Invoke(currentValue, value);
                    currentValue = value;
                    onAfterValueChangedCallback?.Invoke(value);
                    OnPropertyChanged(nameof(Value));
                }
            }
        }

        public void SetWithoutCallback(T val)
        {
            // Unlike the setter there is no equality check, so listeners are notified even when
            // val equals the current value.
            currentValue = val;
            OnPropertyChanged(nameof(Value));
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
