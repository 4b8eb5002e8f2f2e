using System.Collections.Generic;
using Ixdalin.Frontend.Framework.Common;

namespace Ixdalin.Frontend.Framework.Wpf
{
    /// <summary>
    /// A bindable value: bindings read and follow <see cref="Value"/>.
    /// </summary>
    public class ObservableProperty<T> : BindableBase
    {
        private T value;

        public ObservableProperty()
        {
        }

        public ObservableProperty(T value)
        {
            this.value = value;
        }

        public T Value
        {
            get => value;
            set => SetProperty(ref this.value, value);
        }
    }
}
