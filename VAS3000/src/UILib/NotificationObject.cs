// Stand-in for the maker's UILib MVVM helpers, as far as VAS3000 uses them.
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace UILib
{
    public class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(((MemberExpression)property.Body).Member.Name));
        }
    }
}
