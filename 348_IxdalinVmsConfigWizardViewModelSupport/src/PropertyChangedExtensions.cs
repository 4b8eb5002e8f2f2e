using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Ixdalin.Vms.ConfigWizard.ViewModelSupport
{
    /// <summary>
    /// Sets a view model's property through its setter and tells the view, when the value changes.
    /// </summary>
    public static class PropertyChangedExtensions
    {
        /// <summary>
        /// Stores <paramref name="value"/> with <paramref name="setter"/> and raises PropertyChanged for the property
        /// <paramref name="property"/> names (sender: the object it is read on), unless it already holds that value.
        /// </summary>
        public static void SetPropertyValue<T>(this PropertyChangedEventHandler handler, T value, Expression<Func<T>> property, Action<T> setter)
        {
            if (Equals(property.Compile()(), value))
            {
                return;
            }

            setter(value);
            var member = (MemberExpression)property.Body;
            object sender = member.Expression is ConstantExpression owner ? owner.Value : Expression.Lambda(member.Expression).Compile().DynamicInvoke();
            handler?.Invoke(sender, new PropertyChangedEventArgs(member.Member.Name));
        }
    }
}
