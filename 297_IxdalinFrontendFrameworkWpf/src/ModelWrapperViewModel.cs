using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixdalin.Frontend.Framework.Common;

namespace Ixdalin.Frontend.Framework.Wpf
{
    /// <summary>
    /// A view model over a model object whose edits can be accepted or rejected: each property written through
    /// SetValue remembers the model's value from before its first change, RejectChanges writes those values back,
    /// AcceptChanges keeps the edits. Child view models are kept by property name.
    /// </summary>
    public abstract class ModelWrapperViewModel<TModel> : BindableBase
    {
        private readonly List<string> changedProperties = new List<string>();
        private readonly Dictionary<string, Action> undoActions = new Dictionary<string, Action>();
        private readonly Dictionary<string, object> viewModels = new Dictionary<string, object>();

        protected ModelWrapperViewModel(TModel model)
        {
            Model = model;
        }

        public TModel Model { get; }

        /// <summary>True once a property was changed and the change is neither accepted nor rejected.</summary>
        public bool IsModified => changedProperties.Count > 0;

        public void AcceptChanges()
        {
            changedProperties.Clear();
            undoActions.Clear();
            RaisePropertyChanged(nameof(IsModified));
        }

        public void RejectChanges()
        {
            // Undone last change first, so the model ends as it was before the first one.
            for (var i = changedProperties.Count - 1; i >= 0; i--)
            {
                undoActions[changedProperties[i]]();
            }

            changedProperties.Clear();
            undoActions.Clear();
            RaisePropertyChanged(string.Empty);
        }

        protected T GetValue<T>(Func<T> getter)
        {
            return getter();
        }

        protected void SetValue<T>(T value, T currentValue, Action<T> setter, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(value, currentValue))
            {
                return;
            }

            if (!undoActions.ContainsKey(propertyName))
            {
                changedProperties.Add(propertyName);
                undoActions[propertyName] = () => setter(currentValue);
            }

            setter(value);
            RaisePropertyChanged(propertyName);
            RaisePropertyChanged(nameof(IsModified));
        }

        protected TViewModel GetViewModel<TViewModel>([CallerMemberName] string propertyName = null)
        {
            return viewModels.TryGetValue(propertyName, out var viewModel) ? (TViewModel)viewModel : default(TViewModel);
        }

        protected void SetViewModel<TViewModel>(TViewModel value, Action<TViewModel> setModel, [CallerMemberName] string propertyName = null)
        {
            viewModels[propertyName] = value;
            setModel(value);
            RaisePropertyChanged(propertyName);
        }
    }
}
