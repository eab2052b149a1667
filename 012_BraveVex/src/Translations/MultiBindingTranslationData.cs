/*
 * Produces text from a translated format string filled with the current values of several
 * bindings. The translation of the key becomes the StringFormat of a MultiBinding, which is bound
 * to FormatString on a DependencyContainer; WPF evaluates it and the container forwards each
 * change as a PropertyChanged event. That event calls OnValueChanged, which discards the
 * container, builds a new one with a fresh translation of the key and then lets the base class
 * announce the change; Value reads the current container's result.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Internationalization;

namespace BraveVex.Translations
{
    public class MultiBindingTranslationData : AbstractTranslationData
    {
        public class DependencyContainer : DependencyObject, INotifyPropertyChanged
        {
            /// <summary>
            /// Registered under the same name as its CLR wrapper, so the forwarded event name
            /// matches FormatString.
            /// </summary>
            public static readonly DependencyProperty FormatProperty =
                DependencyProperty.Register("FormatString", typeof(string), 
                typeof(DependencyContainer));

            public DependencyContainer(BindingBase binding)
            {
                BindingOperations.SetBinding(this, FormatProperty, binding);
            }

            public string FormatString
            {
                get { return (string)GetValue(FormatProperty); }
                set { SetValue(FormatProperty, value); }
            }

            protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
            {
                base.OnPropertyChanged(e);
                // Every dependency property change on the container is forwarded under the
                // property's registered name.
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(e.Property.Name));
            }

            #region INotifyPropertyChanged Members

            public event PropertyChangedEventHandler PropertyChanged;

            #endregion
        }

        string _key;
        IList<BindingBase> _bindings;
        DependencyContainer _dependency;

        public MultiBindingTranslationData(string key, IList<BindingBase> bindings)
        {
            _key = key;
            _bindings = bindings;
            RefreshDependency();
        }

        /// <summary>
        /// Returns the text produced by the translated format and the bound values.
        /// </summary>
        public override string Value
        {
            get { return _dependency.FormatString;}
        }

        void RefreshDependency()
        {
            if (_dependency != null)
            {
                // The old container is unsubscribed and its binding cleared, so it stops calling
                // back into this object once it is replaced.
                _dependency.PropertyChanged -= OnDependencyPropertyChanged;
                BindingOperations.ClearAllBindings(_dependency);
            }
            var binding = new MultiBinding();
            // The same BindingBase objects are reused in each new MultiBinding; only the format
            // string changes between rebuilds.
            _bindings.Iter(x => binding.Bindings.Add(x));
            // The key is translated again on each rebuild, so the current language is used from
            // then on.
            binding.StringFormat = TranslationManager.Instance.TranslateString(_key);
            _dependency = new DependencyContainer(binding);
            _dependency.PropertyChanged += OnDependencyPropertyChanged;
        }

        protected override void OnValueChanged()
        {
            // Rebuilding before the base notification means listeners reading Value read from the
            // new container.
            RefreshDependency();
            base.OnValueChanged();
        }

        void OnDependencyPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnValueChanged();
        }
    }
}
