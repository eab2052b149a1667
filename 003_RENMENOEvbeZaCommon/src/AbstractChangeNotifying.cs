using System;
using System.ComponentModel;
using System.Linq.Expressions;
using RENMENO.EvbeZa.Common.Reflection;

namespace RENMENO.EvbeZa.Common
{
    /// <summary>
    /// Base of the classes that tell listeners when one of their properties has changed.
    /// </summary>
    [Serializable]
    public abstract class AbstractChangeNotifying : INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the property the expression names, e.g. () => Name.
        /// </summary>
        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            string name = ReflectionHelper.GetPropertyName(property);
            if (name != null)
            {
                OnPropertyChanged(name);
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
