// Stand-in for Caliburn.Micro, which is not served here: only the members the business logic (006)
// uses, Screen with NotifyOfPropertyChange and BindableCollection<T>, on the BCL's
// INotifyPropertyChanged and ObservableCollection<T>.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Caliburn.Micro
{
    public class PropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void NotifyOfPropertyChange(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void NotifyOfPropertyChange<TProperty>(Expression<Func<TProperty>> property)
        {
            var body = property.Body as MemberExpression;
            if (body == null && property.Body is UnaryExpression unary)
            {
                body = unary.Operand as MemberExpression;
            }
            NotifyOfPropertyChange(body?.Member.Name);
        }
    }

    public class Screen : PropertyChangedBase
    {
    }

    public class BindableCollection<T> : ObservableCollection<T>
    {
    }
}
