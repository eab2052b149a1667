/*
 * Lets objects listen to an ITranslationManager's LanguageChanged event through weak references,
 * so a listener can be garbage-collected without unsubscribing. Callers use AddListener and
 * RemoveListener. WPF's WeakEventManager calls StartListening when a source gets its first
 * listener and StopListening after the last one leaves. OnLanguageChanged forwards each raised
 * event to the listeners' ReceiveWeakEvent.
 */
using System;
using System.Windows;

using RENMENO.EvbeZa.Internationalization;

namespace BraveVex.Translations
{
    public class LanguageChangedEventManager : WeakEventManager
    {
        public LanguageChangedEventManager()
        {                      
        }

        public static void AddListener(ITranslationManager source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        public static void RemoveListener(ITranslationManager source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        void OnLanguageChanged(object sender, LanguageChangedEventArgs e)
        {
            DeliverEvent(sender, e);
        }

        protected override void StartListening(object source)
        {
            ITranslationManager translationManager = (ITranslationManager)source;
            translationManager.LanguageChanged += new EventHandler<LanguageChangedEventArgs>(OnLanguageChanged);
        }

        protected override void StopListening(object source)
        {
            ITranslationManager translationManager = (ITranslationManager)source;
            // A new delegate still unsubscribes, because delegates compare equal by target and
            // method.
            translationManager.LanguageChanged -= new EventHandler<LanguageChangedEventArgs>(OnLanguageChanged);
        }

        static LanguageChangedEventManager CurrentManager
        {
          get
          {
            Type type = typeof(LanguageChangedEventManager);
            // Creates the manager on first use and registers it, so later calls share one instance
            // for this type.
            LanguageChangedEventManager manager = (LanguageChangedEventManager)GetCurrentManager(type);
            if (manager == null)
            {
              manager = new LanguageChangedEventManager();
              SetCurrentManager(type, manager);
            }
            return manager;
          }
        }
    }
}
