/*
 * Keeps a list of the cultures known to the translation manager, sorted by display name, and
 * shares that one collection with any number of attached language views. When a view requests a
 * language, the controller sets the manager's current language and saves the culture name in the
 * user setting. The manager's language-changed event rebuilds the list so that each item's
 * IsSelected flag matches the current language. Dispose detaches every view and unsubscribes from
 * the manager.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Collections.ObjectModel;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Internationalization;

namespace BraveVex.Controllers
{
    /// <summary>
    /// Carries the item the user picked in a view to the controller's request handler.
    /// </summary>
    public class SelectedLanguageChangedEventArgs : EventArgs
    {
        public LanguageItem LanguageItem { get; private set; }

        public SelectedLanguageChangedEventArgs(LanguageItem languageItem)
        {
            this.LanguageItem = languageItem;
        }
    }

    public class LanguageItem
    {
        public string LanguageName { get; private set; }

        public string DisplayName { get; private set; }

        public string NativeName { get; private set; }

        public CultureInfo CultureInfo { get; private set; }

        public bool IsSelected { get; private set; }

        /// <summary>
        /// LanguageName joins both names, so a display name German and a native name Deutsch give
        /// "German (Deutsch)". IsSelected is fixed when the item is built and is only updated when
        /// the collection is refilled.
        /// </summary>
        public LanguageItem(CultureInfo cultureInfo, bool isSelected)
        {
            this.DisplayName = cultureInfo.DisplayName;
            this.NativeName = cultureInfo.NativeName;
            this.LanguageName = string.Format("{0} ({1})", DisplayName, NativeName);
            this.CultureInfo = cultureInfo;
            this.IsSelected = isSelected;
        }
    }

    public class LanguageController : IDisposable
    {
        /* Declaration */

        private List<ILanguageView> attachedViews = new List<ILanguageView>();

        public ObservableCollection<LanguageItem> Languages { get; private set; }

        /* Constructor */

        public LanguageController()
        {
            TranslationManager.Instance.LanguageChanged += this.TranslationManagerLanguageChanged;
            Languages = new ObservableCollection<LanguageItem>();
            this.FillLanguageCollection();
        }

        /* Methods */

        public void AttachView(ILanguageView view)
        {
            view.LanguageChangeRequested += this.LanguageSelectedOnView;
            // All views share this collection instance, so a later refill reaches each of them
            // without reassigning it.
            view.LanguageItems = Languages;
            attachedViews.Add(view);
        }

        public void DetachView(ILanguageView view)
        {
            view.LanguageChangeRequested -= this.LanguageSelectedOnView;
            view.LanguageItems = null;
            attachedViews.Remove(view);
        }

        private void LanguageSelectedOnView(object sender, SelectedLanguageChangedEventArgs e)
        {
            TranslationManager.Instance.CurrentLanguage = e.LanguageItem.CultureInfo;

            var currentUserSetting = App.BusinessAccess.UserSettingsFacade.GetUserSetting();
            // The culture is stored by its Name and committed on the setting object before the
            // facade saves it.
            currentUserSetting.CurrentLanguage = e.LanguageItem.CultureInfo.Name;
            currentUserSetting.Commit();

            App.BusinessAccess.UserSettingsFacade.SaveUserSetting(currentUserSetting);
        }

        private void TranslationManagerLanguageChanged(object sender, LanguageChangedEventArgs e)
        {
            this.FillLanguageCollection();
        }

        private void FillLanguageCollection()
        {
            // The list is cleared and refilled in place rather than replaced, because attached
            // views hold a reference to this instance.
            Languages.Clear();
            var translationManager = TranslationManager.Instance;
            foreach(var lang in translationManager.Languages.OrderBy(lang => lang.DisplayName))
            {
                LanguageItem item = new LanguageItem(lang, lang.Equals(translationManager.CurrentLanguage));
                Languages.Add(item);
            }
        }

        public void Dispose()
        {
            // ToList takes a copy because DetachView removes entries from attachedViews, which
            // would otherwise change the list while it is being iterated.
            attachedViews.ToList().Iter(x => this.DetachView(x));
            Languages.Clear();
            TranslationManager.Instance.LanguageChanged -= this.TranslationManagerLanguageChanged;
        }
    }
}
