/*
 * Base for translated values that raise PropertyChanged for Value whenever the language changes,
 * so bindings to Value read it again. Each instance registers as a weak listener of the
 * translation manager on construction and unregisters in Dispose.
 */
using System;
using System.ComponentModel;
using System.Windows;

using RENMENO.EvbeZa.Internationalization;

namespace BraveVex.Translations
{
    public abstract class AbstractTranslationData : DependencyObject, ITranslationData, IWeakEventListener, INotifyPropertyChanged, IDisposable
    {
        public abstract string Value { get; }

        public AbstractTranslationData()
        {
            LanguageChangedEventManager.AddListener(TranslationManager.Instance, this);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Unregistration happens regardless of the disposing flag.
            LanguageChangedEventManager.RemoveListener(TranslationManager.Instance, this);
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Only language-change events count; returning false for any other manager tells WPF
            // the event was not handled.
            if (managerType == typeof(LanguageChangedEventManager))
            {
                OnValueChanged();
                return true;
            }  
            return false;
        }

        protected virtual void OnValueChanged()
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("Value"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
