using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Tallarex.PresentationLayer.Assets.Binding
{
    /// <summary>
    /// Base of the view models and commands: raises PropertyChanged for the property that the
    /// lambda names, as in OnPropertyChanged(() => Weight).
    /// </summary>
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            MemberExpression member = property.Body as MemberExpression ?? ((UnaryExpression)property.Body).Operand as MemberExpression;
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(member.Member.Name));
        }
    }
}
