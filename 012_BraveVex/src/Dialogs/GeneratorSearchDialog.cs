/*
 * Lets the user pick a module type from one of three areas: a filtered search, the user-defined
 * modules or the favorites. The constructor loads the lists and the last search text,
 * PerformSearch refills Results and flags favorites, and the favorite commands edit the shared
 * Favorites list that search flags are checked against. On confirmation the selection of the
 * active area becomes SelectedModuleType. On close the favorites and the search text are stored
 * again, so the next dialog starts from them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using RENMENO.EvbeZa.Domain.ObjectIndices;
using RENMENO.EvbeZa.Domain.SearchResults;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.WpfCommon.Commands;
using BraveVex.Commands;

namespace BraveVex.Dialogs
{
    public class GeneratorSearchDialog : DialogModel
    {
        /// <summary>
        /// Active area of the dialog. With None = -1 the others are 0, 1 and 2, and None makes
        /// OnInputValidated fall back to the base check.
        /// </summary>
        public enum DialogAreas
        {
            None = -1,
            Search,
            UserDefined,
            Favorites
        }

        #region Properties
        /// <summary>
        /// Cleared and refilled in place by PerformSearch rather than replaced, so the same
        /// collection instance stays bound.
        /// </summary>
        public ObservableCollection<ModuleTypeSearchResult> Results { get; set; }

        private ModuleTypeSearchResult selectedResult;
        public ModuleTypeSearchResult SelectedResult
        {
            get { return selectedResult; }
            set
            {
                selectedResult = value;
                OnPropertyChanged(() => SelectedResult);
            }
        }

        private string searchText;
        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                OnPropertyChanged(() => SearchText);
            }
        }

        public ManufacturerIndex Manufacturers { get; private set; }

        private ManufacturerIndexItem selectedManufacturer;
        public ManufacturerIndexItem SelectedManufacturer
        {
            get { return selectedManufacturer; }
            set
            {
                selectedManufacturer = value;
                OnPropertyChanged(() => SelectedManufacturer);
            }
        }

        public IList<string> Materials { get; private set; }

        private string selectedMaterial;
        public string SelectedMaterial
        {
            get { return selectedMaterial; }
            set
            {
                selectedMaterial = value;
                OnPropertyChanged(() => SelectedMaterial);
            }
        }

        private bool performanceIsChecked;
        public bool PerformanceIsChecked
        {
            get { return performanceIsChecked; }
            set
            {
                performanceIsChecked = value;
                OnPropertyChanged(() => PerformanceIsChecked);
            }
        }

        /// <summary>
        /// Keeps Min ≤ Max. Example: Max 30, Min set to 50 raises Max to 50. The nested Max setter
        /// then sees 50 &gt; 50 as false, so the recursion stops after one step, because the field
        /// is assigned before the check.
        /// </summary>
        private int minPerformance;
        public int MinPerformance
        {
            get { return minPerformance; }
            set
            {
                minPerformance = value;
                if (value > MaxPerformance)
                {
                    MaxPerformance = value;
                }
                OnPropertyChanged(() => MinPerformance);
            }
        }

        private int maxPerformance;
        /// <summary>
        /// Mirror of MinPerformance. Setting Max to 10 while Min is 40 lowers Min to 10, and the
        /// nested Min setter sees 10 &gt; 10 as false and stops.
        /// </summary>
        public int MaxPerformance
        {
            get { return maxPerformance; }
            set
            {
                maxPerformance = value;
                if (MinPerformance > value)
                {
                    MinPerformance = value;
                }
                OnPropertyChanged(() => MaxPerformance);
            }
        }

        private bool onlyCurrentModules;
        public bool OnlyCurrentModules
        {
            get { return onlyCurrentModules; }
            set
            {
                onlyCurrentModules = value;
                OnPropertyChanged(() => OnlyCurrentModules);
            }
        }

        /// <summary>
        /// Starts true in the constructor and is recomputed after each search.
        /// </summary>
        private bool hasNoSearchResults;
        public bool HasNoSearchResults
        {
            get { return hasNoSearchResults; }
            set
            {
                hasNoSearchResults = value;
                OnPropertyChanged(() => HasNoSearchResults);
            }
        }



        public ObservableCollection<ModuleTypePresentationAdapter> UserModules { get; set; }

        private ModuleTypePresentationAdapter selectedUserModule;
        public ModuleTypePresentationAdapter SelectedUserModule
        {
            get { return selectedUserModule; }
            set
            {
                selectedUserModule = value;
                OnPropertyChanged(() => SelectedUserModule);
            }
        }



        public ObservableCollection<ModuleTypePresentationAdapter> Favorites { get; set; }

        private ModuleTypePresentationAdapter selectedFavorite;
        public ModuleTypePresentationAdapter SelectedFavorite
        {
            get { return selectedFavorite; }
            set
            {
                selectedFavorite = value;
                OnPropertyChanged(() => SelectedFavorite);
            }
        }

        /// <summary>
        /// Result of the dialog, set only in OnDialogConfirmed from the active area; it stays null
        /// until then.
        /// </summary>
        private ModuleTypePresentationAdapter selectedModuleType;
        public ModuleTypePresentationAdapter SelectedModuleType
        {
            get { return selectedModuleType; }
            private set
            {
                selectedModuleType = value;
                OnPropertyChanged(() => SelectedModuleType);
            }
        }

        private DialogAreas selectedArea;
        public DialogAreas SelectedArea
        {
            get { return selectedArea; }
            set
            {
                selectedArea = value;
                OnPropertyChanged(() => SelectedArea);
            }
        }
        #endregion

        public GeneratorSearchDialog()
        {
            Title = Translator.TranslateString("dlgModulSucheText");
            Results = new ObservableCollection<ModuleTypeSearchResult>();
            // Both lists are copied into observable collections, so later edits to Favorites reach
            // the view and are stored in OnDialogClosed.
            UserModules = new ObservableCollection<ModuleTypePresentationAdapter>(BusinessAccess.ModuleFacade.GetUserModules());
            Favorites = new ObservableCollection<ModuleTypePresentationAdapter>(BusinessAccess.UserSettingsFacade.GetModuleFavorites());
            Manufacturers = BusinessAccess.ModuleFacade.GetModuleManufacturerIndex();
            Materials = BusinessAccess.ModuleFacade.GetMaterial().Values.ToList();
            // Blank first manufacturer with ID Guid.Empty, the same ID PerformSearch sends when no
            // manufacturer is selected.
            Manufacturers.Insert(0, ManufacturerIndex.CreateItem(Guid.Empty, string.Empty, false));
            // Blank first material, mirroring the manufacturer list; note that a null
            // SelectedMaterial is passed to the search unchanged, unlike the blank entry.
            Materials.Insert(0, string.Empty);
            // Restores the search text saved by OnDialogClosed of the previous dialog.
            SearchText = BusinessAccess.Session.GeneratorSearchText;
            // wir starten mit dem disaplyourchen eines Hinweises, dass es keine suchergebnisse gibt
            HasNoSearchResults = true;
        }

        protected override void SetCommands(ICommandHandler commandHandler)
        {
            commandHandler.Register(ModuleCommands.Search, PerformSearch);
            // Enabled only for a selected result that isn't yet a favorite, which keeps
            // FavoriteModuleType from adding a duplicate or dereferencing null.
            commandHandler.Register(ModuleCommands.FavModuleItem, () => SelectedResult != null && !SelectedResult.IsFavorite, FavoriteModuleType);
            // The command parameter is the search result whose star was clicked, not necessarily
            // SelectedResult.
            commandHandler.Register<ModuleTypeSearchResult>(ModuleCommands.ToggleFavoriteModuleType, ToggleFavorite);
            base.SetCommands(commandHandler);
        }

        public void PerformSearch()
        {
            // Clearing first keeps results of earlier searches from piling up.
            Results.Clear();
            foreach (var module in BusinessAccess.ModuleFacade.SearchModule(
                SearchText, 
                SelectedManufacturer != null ? SelectedManufacturer.ID : Guid.Empty, 
                SelectedMaterial, 
                PerformanceIsChecked, 
                MinPerformance, 
                MaxPerformance, 
                OnlyCurrentModules))
            {
                // Search results carry their own IsFavorite flag, so it is set by matching
                // ModuleTypeID against Favorites; each result scans the whole list.
                if(Favorites.Any(x => x.ModuleTypeID == module.ModuleTypeID))
                {
                    module.IsFavorite = true;
                }
                Results.Add(module);
            }

            //wenn die anzahl der suchergebnisse 0 ist, stel8len wir true
            HasNoSearchResults = Results.Count == 0;
        }

        /// <summary>
        /// Favorites holds full module types, so the type is fetched by ID instead of adding the
        /// search result itself.
        /// </summary>
        public void FavoriteModuleType()
        {
            Favorites.Add(BusinessAccess.ModuleFacade.GetModuleType(SelectedResult.ModuleTypeID));
            SelectedResult.IsFavorite = true;
        }

        public void ToggleFavorite(ModuleTypeSearchResult moduleType)
        {
            if (moduleType == null)
            {
                return;
            }

            // Relies on each ModuleTypeID appearing at most once in Favorites; SingleOrDefault
            // throws InvalidOperationException on a duplicate.
            var favorite = Favorites.SingleOrDefault(x => x.ModuleTypeID == moduleType.ModuleTypeID);
            if (favorite != null)
            {
                Favorites.Remove(favorite);
                // The flag on the passed result is updated so its display flips without a new
                // search.
                moduleType.IsFavorite = false;
            }
            else
            {
                Favorites.Add(BusinessAccess.ModuleFacade.GetModuleType(moduleType.ModuleTypeID));
                moduleType.IsFavorite = true;
            }
        }

        /// <summary>
        /// Confirmation needs a selection in the active area only. Example: on the Favorites area
        /// with a search result selected but no favorite chosen, this returns false.
        /// </summary>
        protected override bool OnInputValidated()
        {
            if (SelectedArea == DialogAreas.Search)
            {
                return SelectedResult != null;
            }
            if (SelectedArea == DialogAreas.UserDefined)
            {
                return SelectedUserModule != null;
            }
            if (SelectedArea == DialogAreas.Favorites)
            {
                return SelectedFavorite != null;
            }
            return base.OnInputValidated();
        }

        protected override void OnDialogConfirmed()
        {
            if (SelectedArea == DialogAreas.Search)
            {
                // Search results are turned into a full module type by ID, while the other two
                // areas already hold module types.
                SelectedModuleType = BusinessAccess.ModuleFacade.GetModuleType(SelectedResult.ModuleTypeID);
            }
            if (SelectedArea == DialogAreas.UserDefined)
            {
                SelectedModuleType = SelectedUserModule;
            }
            if (SelectedArea == DialogAreas.Favorites)
            {
                SelectedModuleType = SelectedFavorite;
            }
            // The base handling runs after SelectedModuleType has been set.
            base.OnDialogConfirmed();
        }



        protected override void OnDialogClosed()
        {
            // Saves the current favorites, including toggles made in this dialog, and the search
            // text for the next instance's constructor.
            BusinessAccess.UserSettingsFacade.StoreModuleFavorites(Favorites);
            BusinessAccess.Session.GeneratorSearchText = SearchText;
        }
    }
}
