/*
 * Base class for view models that raises PropertyChanged from a lambda such as () => Name. It
 * takes the property name from the expression, so no string literal is needed.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace CalnoVel.Helpers
{
    public class NotificationObject : INotifyPropertyChanged
    {
        protected void RaisePropertyChanged<T>(Expression<Func<T>> action)
        {
            RaisePropertyChanged(GetPropertyName(action));
        }

        private static string GetPropertyName<T>(Expression<Func<T>> action)
        {
            // The cast requires the lambda body to be a member access: () => Name.Length reports
            // Length, and a method call throws InvalidCastException.
            var expression = (MemberExpression)action.Body;
            return expression.Member.Name;
        }

        private void RaisePropertyChanged(string propertyName)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
