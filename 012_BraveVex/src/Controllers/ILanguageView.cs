/*
 * View contract: receives language items through a write-only property and raises language-change
 * requests.
 */
using System.Collections.ObjectModel;
using System;

namespace BraveVex.Controllers
{
    public interface ILanguageView
    {
        ObservableCollection<LanguageItem> LanguageItems { set; }
        event EventHandler<SelectedLanguageChangedEventArgs> LanguageChangeRequested;
    }
}
