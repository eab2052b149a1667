/*
 * Raises a plain ValueChanged event whenever a property of another DependencyObject changes. Each
 * constructor ends in the PropertyPath overload, which binds the source property one-way into this
 * object's Value dependency property; each new value the binding delivers goes through the static
 * change callback, which raises ValueChanged. The source is also kept in a WeakReference and
 * returned by PropertySource while it lives, and Dispose removes the binding.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.ComponentModel;

namespace BraveVex.UserControls.MatrixGrid
{
    public sealed class PropertyChangeNotifier : DependencyObject, IDisposable
    {
        private WeakReference _propertySource;

        public PropertyChangeNotifier(DependencyObject propertySource, string path)
            : this(propertySource, new PropertyPath(path)) { }

        public PropertyChangeNotifier(DependencyObject propertySource, DependencyProperty property)
            : this(propertySource, new PropertyPath(property)) { }

        public PropertyChangeNotifier(DependencyObject propertySource, PropertyPath property)
        {
            // Both arguments are checked before any binding is set up, so a failed constructor
            // leaves no binding behind.
            if (propertySource == null)
                throw new ArgumentNullException("propertySource");

            if (property == null)
                throw new ArgumentNullException("property");

            _propertySource = new WeakReference(propertySource);

            Binding binding = new Binding();
            binding.Path = property;
            binding.Mode = BindingMode.OneWay;
            binding.Source = propertySource;
            BindingOperations.SetBinding(this, PropertyChangeNotifier.ValueProperty, binding);
        }

        public DependencyObject PropertySource
        {
            get
            {
                try
                {
                    // Returns null when the target has been collected or is not a
                    // DependencyObject.
                    return _propertySource.IsAlive ? _propertySource.Target as DependencyObject : null;
                }
                catch
                {
                    // Any exception while reading the weak reference is reported as a missing
                    // source.
                    return null;
                }
            }
        }

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(PropertyChangeNotifier)
            , new FrameworkPropertyMetadata(null, OnPropertyChanged));

        /// <summary>
        /// WPF calls this only when the effective value actually changes, so a source value that
        /// stays equal raises no event.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PropertyChangeNotifier p = (PropertyChangeNotifier)d;
            
            if (p.ValueChanged != null)
            {
                p.ValueChanged(p, EventArgs.Empty);
            }
        }

        [Description("Returns/sets the value of the property")]
        [Category("Behavior")]
        [Bindable(true)]
        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public event EventHandler ValueChanged;

        public void Dispose()
        {
            // Clearing the binding resets Value to its default null, which goes through
            // OnPropertyChanged and raises ValueChanged once more if the last value was not null.
            BindingOperations.ClearBinding(this, ValueProperty);
        }
    }
}
