/*
 * View model for a dialog that shows every module type grouped under its manufacturer in a
 * searchable tree, alongside lists of user-defined module types and favorites. The constructor
 * fills the tree, the two lists and the database statistics from BusinessAccess facades. It also
 * subscribes to the tree nodes' change events, so that selecting a module node loads that type
 * into SelectedModul. Commands registered in SetCommands create, edit, copy and delete module
 * types, delete empty user-defined manufacturers, and add, reorder or remove favorites. Each data
 * change goes through RefreshModuleDataInternal, which sets a flag; on close the dialog stores the
 * favorites and raises the global module events only if that flag is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.ObjectIndices;
using RENMENO.EvbeZa.Internationalization;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.WpfCommon.Commands;
using BraveVex.ApplicationState;
using BraveVex.Dialogs.ModuleTypeTree;


namespace BraveVex.Dialogs
{
    /// <summary>
    /// This dialog presents existing module types and allows changing custom module types.
    /// </summary>
    public class ManageModuleTypesDialog:DialogModel
    {
        #region Enum

        /// <summary>
        /// The enum defining the areas within the dialog window, which may produce different kinds of selections.
        /// </summary>
        public enum DialogAreas
        {
            /// <summary>
            /// None is explicitly -1, so the other areas count on from it: Details is 0,
            /// UserDefined is 1 and Favorites is 2.
            /// </summary>
            None = -1,
            Details,
            UserDefined,
            Favorites
        }

        #endregion

        #region Fields

        /// <summary>
        /// Set by RefreshModuleDataInternal after any create, edit or delete, and read in
        /// OnDialogClosed to decide whether the module change events are raised for the rest of the
        /// application.
        /// </summary>
        private bool _requiresGlobalRefresh;
        private string searchText = string.Empty;
        private Guid? selectedModuleId;
        private ModuleTypePresentationAdapter selectedModul;
        private ModuleTypePresentationAdapter selectedUserModule;
        private ModuleTypePresentationAdapter selectedFavorite;
        private int moduleManufacturersCount;
        private int moduleTypeCount;
        private string lastUpdate;
        private DialogAreas selectedArea;

        #endregion

        #region Properties

        /// <summary>
        /// Text typed into the search box; it is applied to the tree only when DoSearch runs, not
        /// when the value is set.
        /// </summary>
        public string SearchText
        {
            get { return searchText; }
            set
            {
                // Like the other setters here, this stores the value and raises PropertyChanged
                // with no equality check, so assigning the same value still notifies.
                searchText = value;
                OnPropertyChanged(() => SearchText);
            }
        }

        /// <summary> 
        /// Gets the Manage Module Dialog Model Search Result. 
        /// </summary> 
        public ObservableCollection<ManufacturerTreeViewItem> Result { get; private set; }

        /// <summary>
        /// Gets or sets the selected module type ID.
        /// </summary>
        public Guid? SelectedModuleId
        {
            get { return selectedModuleId; }
            set
            {
                selectedModuleId = value;
                OnPropertyChanged(() => SelectedModuleId);
            }
        }

        /// <summary>
        /// Gets or sets the selected module.
        /// </summary>
        public ModuleTypePresentationAdapter SelectedModul
        {
            get { return selectedModul; }
            set
            {
                selectedModul = value;
                OnPropertyChanged(() => SelectedModul);
            }
        }

        /// <summary>
        /// Gets the user defined module types.
        /// </summary>
        public ObservableCollection<ModuleTypePresentationAdapter> UserModules { get; private set; }

        /// <summary>
        /// Gets or sets the selected user modul.
        /// </summary>
        public ModuleTypePresentationAdapter SelectedUserModule
        {
            get { return selectedUserModule; }
            set
            {
                selectedUserModule = value;
                OnPropertyChanged(() => SelectedUserModule);
            }
        }

        /// <summary>
        /// Gets the favorites.
        /// </summary>
        public ObservableCollection<ModuleTypePresentationAdapter> Favorites { get; private set; }

        /// <summary>
        /// Gets or sets the selected favorite.
        /// </summary>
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
        /// Gets the module manufacturers count in the database.
        /// </summary>
        public int ModuleManufacturersCount
        {
            get { return moduleManufacturersCount; }
            set
            {
                moduleManufacturersCount = value;
                OnPropertyChanged(() => ModuleManufacturersCount);
            }
        }

        /// <summary>
        /// Gets the module types count in the database.
        /// </summary>
        public int ModuleTypeCount
        {
            get { return moduleTypeCount; }
            set
            {
                moduleTypeCount = value;
                OnPropertyChanged(() => ModuleTypeCount);
            }
        }

        /// <summary>
        /// Gets or sets the module database last update.
        /// </summary>
        public String LastUpdate
        {
            get { return lastUpdate; }
            set
            {
                lastUpdate = value;
                OnPropertyChanged(() => LastUpdate);
            }
        }

        /// <summary>
        /// Gets or sets the selected area.
        /// </summary>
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

        /// <summary>
        /// Initializes a new instance of the <see cref="ManageModuleTypesDialog"/> class.
        /// </summary>
        public ManageModuleTypesDialog()
        {
            // The collections are created before the loaders run because those loaders add
            // straight into them.
            Result = new ObservableCollection<ManufacturerTreeViewItem>();
            UserModules = new ObservableCollection<ModuleTypePresentationAdapter>();
            Favorites = new ObservableCollection<ModuleTypePresentationAdapter>();
            // All four loads run inside the busy indicator scope, which is disposed once they
            // finish.
            using (MouseStateIndicator.Busy)
            {
                LoadModuleTypeTree();
                LoadUserModules();
                LoadFavorites();
                LoadDatabaseDetails();
            }

            // The title is taken from the translator using a resource key.
            Title = Translator.TranslateString("dlgModVerwaltungText");
        }

        /// <summary>
        /// Loads the module type tree.
        /// </summary>
        private void LoadModuleTypeTree()
        {
            // Builds the tree nodes from the facade's hierarchical index. Each node is hooked so
            // that selection changes reach OnTreeViewItemPropertyChanged and later additions or
            // removals reach OnTreeViewItemsCollectionChanged.
            HierarchicalModuleTypeIndex moduleTypeTree = BusinessAccess.ModuleFacade.GetHierarchicalModuleTypeIndex();

            IList<ManufacturerTreeViewItem> displayViewModel = ViewModelTreeBuilder.BuildModuleTypeTree(moduleTypeTree);
            foreach (var manufacturerTreeViewItem in displayViewModel)
            {
                foreach (var item in manufacturerTreeViewItem.Modules)
                {
                    item.PropertyChanged += OnTreeViewItemPropertyChanged;
                }
                // Hooking each manufacturer's Modules collection means module nodes added later,
                // for example by AddModuleToTree, are wired up automatically by the
                // collection-changed handler.
                manufacturerTreeViewItem.Modules.CollectionChanged += OnTreeViewItemsCollectionChanged;
                manufacturerTreeViewItem.PropertyChanged += OnTreeViewItemPropertyChanged;
                Result.Add(manufacturerTreeViewItem);
            }
            // Subscribed only after the loop. If it were subscribed before, every Result.Add above
            // would fire the handler and attach second copies of the Modules and PropertyChanged
            // handlers to each manufacturer.
            Result.CollectionChanged += OnTreeViewItemsCollectionChanged;
        }

        /// <summary>
        /// Loads the user defined module types.
        /// </summary>
        private void LoadUserModules()
        {
            // Cleared first because RefreshModuleDataInternal calls this again after every change;
            // without the clear, entries would be duplicated.
            UserModules.Clear();
            
            BusinessAccess.ModuleFacade.GetUserModules().Iter(UserModules.Add);
        }

        /// <summary>
        /// Loads the favorites.
        /// </summary>
        private void LoadFavorites()
        {
            // Clearing keeps a repeated load from duplicating entries; the facade's order is kept
            // as the favorites order.
            Favorites.Clear();
            var modulFavorites = BusinessAccess.UserSettingsFacade.GetModuleFavorites();
            foreach (var modulFavorite in modulFavorites)
            {
                Favorites.Add(modulFavorite);
            }
        }

        /// <summary>
        /// Loads database details.
        /// </summary>
        private void LoadDatabaseDetails()
        {
            // Statistics for the details area. The counts come from the facade, not from the tree,
            // so they do not follow later edits made in this dialog.
            ModuleManufacturersCount = BusinessAccess.ModuleFacade.GetModuleManufacturersCount();
            ModuleTypeCount = BusinessAccess.ModuleFacade.GetModuleTypeCount();
            var lastUpdateTime = BusinessAccess.GlobalSettingsFacade.GetGlobalSetting().LastUpdate;
            // When no update time is stored, LastUpdate becomes null. Otherwise only the date part
            // is shown, formatted in the current culture's short date pattern.
            LastUpdate = lastUpdateTime != null ? ((DateTime) lastUpdateTime).ToShortDateString() : null;
        }

        #region Command handling

        /// <summary>
        /// Sets the commands.
        /// </summary>
        /// <param name="commandHandler">The command handler.</param>
        protected override void SetCommands(ICommandHandler commandHandler)
        {
            commandHandler.Register(Commands.ModuleCommands.Search, DoSearch);
            // Clear search is only enabled while SearchText is neither null nor empty.
            commandHandler.Register(Commands.ModuleCommands.ClearSearch, () => !string.IsNullOrEmpty(SearchText), ClearSearch);

            SetModuleTypeCommands(commandHandler);
            SetManufacturerCommands(commandHandler);
            SetFavoritesCommands(commandHandler);

            // The base registrations are added after this dialog's own commands.
            base.SetCommands(commandHandler);
        }

        /// <summary>
        /// Sets the module type commands.
        /// </summary>
        /// <param name="commandHandler">The command handler.</param>
        private void SetModuleTypeCommands(ICommandHandler commandHandler)
        {
            commandHandler.Register(Commands.ModuleCommands.NewModuleItem,
                () => CreateModuleType());
            // Change and Delete are enabled only when the module type fetched for the Guid has no
            // ID value, which is also the state CloneModuleType gives its copies. Copy has no
            // condition, so any type can be copied. Each enablement check queries the facade
            // again.
            commandHandler.Register<Guid>(Commands.ModuleCommands.ChangeModuleItem,
                (parameter) => !BusinessAccess.ModuleFacade.GetModuleType(parameter).ID.HasValue,
                (parameter) => EditModuleType(parameter, false));
            commandHandler.Register<Guid>(Commands.ModuleCommands.CopyModuleItem,
                (parameter) => EditModuleType(parameter, true));
            commandHandler.Register<Guid>(Commands.ModuleCommands.DeleteModuleItem,
                (parameter) => !BusinessAccess.ModuleFacade.GetModuleType(parameter).ID.HasValue,
                (parameter) => DeleteModuleType(parameter));
        }

        /// <summary>
        /// Sets the manufacturer commands.
        /// </summary>
        /// <param name="commandHandler">The command handler.</param>
        private void SetManufacturerCommands(ICommandHandler commandHandler)
        {
            // A manufacturer can be deleted only if the facade reports it as user-defined and its
            // node currently holds no module nodes.
            commandHandler.Register<ManufacturerTreeViewItem>(Commands.ModuleCommands.DeleteManufacturerItem,
                                                              item =>
                                                              BusinessAccess.ModuleFacade.GetModuleManufacturer(item.ID).IsUserDefined &&
                                                              item.Modules.Count == 0,
                                                              item => DeleteModuleManufacturer(item.ID));
        }

        /// <summary>
        /// Sets the favorites commands.
        /// </summary>
        /// <param name="commandHandler">The command handler.</param>
        private void SetFavoritesCommands(ICommandHandler commandHandler)
        {
            // Enabled only when a module is selected in the tree and no favorite has the same
            // ModuleTypeID, which keeps duplicates out of Favorites.
            commandHandler.Register(Commands.ModuleCommands.FavModuleItem,
                () => SelectedModul != null && Favorites.All(item => item.ModuleTypeID != SelectedModul.ModuleTypeID),
                () => FavoriteModuleType(SelectedModul.ModuleTypeID));
            // Reordering and removal act on SelectedFavorite, so they are disabled while no
            // favorite is selected.
            commandHandler.Register(Commands.ModuleCommands.MoveFavoriteUp,
                () => SelectedFavorite != null,
                () => MoveFavoriteUp(SelectedFavorite));
            commandHandler.Register(Commands.ModuleCommands.MoveFavoriteDown,
                () => SelectedFavorite != null,
                () => MoveFavoriteDown(SelectedFavorite));
            commandHandler.Register(Commands.ModuleCommands.UnfavoriteModuleType,
                () => SelectedFavorite != null,
                () => UnfavoriteModuleType(SelectedFavorite));
        }

        #endregion

        #region Search related methods

        /// <summary>
        /// Performs the search.
        /// </summary>
        private void DoSearch()
        {
            // The parameterless overload used by the Search command; it collapses manufacturers
            // when the search text is empty.
            DoSearch(false);
        }

        /// <summary>
        /// Performs the search.
        /// </summary>
        /// <param name="keepExpandedNodes">Indicates whether expanded nodes shall not be collapsed.</param>
        private void DoSearch(bool keepExpandedNodes)
        {
            // A manufacturer matches when its lowercased name contains the whole search text. A
            // module matches when every space-separated word is found in either the manufacturer
            // name or the module name.
            var searchTextToLower = SearchText.ToLower();
            // Splitting on single spaces means an empty text, or two spaces in a row, yields an
            // empty word, and every name contains the empty string. An empty search therefore
            // shows every node.
            var searchTextWords = searchTextToLower.Split(" ".ToCharArray()).ToList();

            foreach (ManufacturerTreeViewItem manufacturerIndex in Result)
            {
                var manufacturerName = manufacturerIndex.Header.ToLower();
                var isManufacturerVisible = manufacturerName.Contains(searchTextToLower);

                var isAtLeastOneModuleVisible = false;
                foreach (ModuleTypeTreeViewItem modIndex in manufacturerIndex.Modules)
                {
                    var moduleName = modIndex.Header.ToLower();

                    var moduleBelongsToSearchResult = true;
                    foreach (string word in searchTextWords)
                    {
                        // Example with manufacturer "Sunco", module "Panel 250" and search "sunco
                        // 250": the manufacturer name does not contain "sunco 250", but "sunco" is
                        // in the manufacturer name and "250" is in the module name, so the module
                        // matches.
                        moduleBelongsToSearchResult &= manufacturerName.Contains(word) || moduleName.Contains(word);
                    }

                    // A module stays visible when it matches on its own or when its whole
                    // manufacturer matches. Only a module's own match counts toward
                    // isAtLeastOneModuleVisible.
                    modIndex.IsVisible = moduleBelongsToSearchResult || isManufacturerVisible;
                    isAtLeastOneModuleVisible |= moduleBelongsToSearchResult;
                }
                // In the "sunco 250" example the manufacturer itself does not match, but it stays
                // visible because one of its modules does.
                manufacturerIndex.IsVisible = isManufacturerVisible || isAtLeastOneModuleVisible;
                // Collapsing happens only for an empty search when expansion need not be kept.
                // Refreshes pass true so that the nodes just expanded by AddModuleToTree stay
                // open.
                if(!keepExpandedNodes && searchTextToLower == string.Empty)
                {
                    manufacturerIndex.IsExpanded = false;
                }
            }
        }

        /// <summary>
        /// Clears the search.
        /// </summary>
        private void ClearSearch()
        {
            // Empties the text and then reruns the search, so all nodes become visible and all
            // manufacturers collapse.
            SearchText = string.Empty;
            DoSearch(false);
        }

        #endregion

        /// <summary>
        /// Adds the module to tree view.
        /// </summary>
        /// <param name="module">The module information.</param>
        private void AddModuleToTree(ModuleTypePresentationAdapter module)
        {
            // Finds the manufacturer node by ID. If none exists, one is built from the facade's
            // data and added to Result, which wires it up through
            // OnTreeViewItemsCollectionChanged.
            var manufacturerId = module.ModuleManufacturerID;
            var manufacturer = Result.FirstOrDefault(item => item.ID == manufacturerId);
            if (manufacturer == null)
            {
                ModuleManufacturerPresentationAdapter hermanInformationFromDatabase = BusinessAccess.ModuleFacade.GetModuleManufacturer(manufacturerId);
                manufacturer = new ManufacturerTreeViewItem(hermanInformationFromDatabase);
                Result.Add(manufacturer);
            }
            // The manufacturer is expanded so the new node is visible in the tree.
            manufacturer.IsExpanded = true;
            var modIndex = new ModuleTypeTreeViewItem(module);
            manufacturer.Modules.Add(modIndex);
            // Selection is set only after the node is in Modules, whose handler has by then
            // attached OnTreeViewItemPropertyChanged. That handler then loads the type into
            // SelectedModul.
            modIndex.IsSelected = true;
        }

        /// <summary>
        /// Puts an edited or copied type into the tree. It looks for a node with the same
        /// ModuleTypeID. If that node's ID differs from the module's ModuleManufacturerID, the node
        /// is removed and a new one is added. Otherwise the existing node is renamed and selected.
        /// When no node matches, a new one is added.
        /// </summary>
        private void UpdateModuleInTree(ModuleTypePresentationAdapter module)
        {
            var originalManufacturerId = module.ModuleManufacturerID;

            var modIndex = Result.SelectMany(manufacturerIndex => manufacturerIndex.Modules)
                                 .FirstOrDefault(item => item.ID == module.ModuleTypeID);
            // is module type found in tree?
            if (modIndex != null)
            {
                // is id of current module type equals to id of tree?
                if (modIndex.ID != originalManufacturerId)
                {
                    // remove 
                    RemoveModuleFromTree(module.ModuleTypeID);
                    // Setting this to null sends the flow into the add branch below, so the node
                    // is recreated through AddModuleToTree.
                    modIndex = null;
                }
            }

            // update node
            if (modIndex != null)
            {
                modIndex.Header = module.Name;
                modIndex.IsSelected = true;
            }
            else
            {
                // add node
                AddModuleToTree(module);
            }
        }

        /// <summary>
        /// Removes the module from tree view.
        /// </summary>
        /// <param name="moduleId">The module id to remove.</param>
        private void RemoveModuleFromTree(Guid moduleId)
        {
            // Single requires exactly one module node with this ID across all manufacturers and
            // throws otherwise. The manufacturer is then found by the node it contains.
            var moduleTypeIndex = Result.SelectMany(manufacturer => manufacturer.Modules).Single(item => item.ID == moduleId);
            var manufacturerIndex = Result.Single(item => item.Modules.Contains(moduleTypeIndex));
            // Removing from Modules fires the collection-changed handler, which detaches this
            // node's PropertyChanged handler.
            manufacturerIndex.Modules.Remove(moduleTypeIndex);
        }

        /// <summary>
        /// First throws if no manufacturer node has this ID. Removing the node from Result makes
        /// the collection handler unhook its Modules and PropertyChanged handlers.
        /// </summary>
        private void RemoveManufacturerFromTree(Guid manufacturerId)
        {
            var manufacturerTreeViewItem = Result.First(item => item.ID == manufacturerId);
            Result.Remove(manufacturerTreeViewItem);
        }

        /// <summary>
        /// Creates the module type via dialog.
        /// </summary>
        private void CreateModuleType()
        {
            // The new type is only added to the tree when the edit dialog returns true; a
            // cancelled dialog leaves the tree and the refresh flag untouched.
            ModuleTypePresentationAdapter newModule = BusinessAccess.ModuleFacade.NewModuleType();
            var dlg = new EditModuleTypeDialog(newModule);
            if (dlg.RunOnce())
            {
                AddModuleToTree(newModule);
                RefreshModuleDataInternal();
            }
        }

        /// <summary>
        /// Edits the module type.
        /// </summary>
        /// <param name="moduleId">The module id.</param>
        private void EditModuleType(Guid moduleId)
        {
            // Equivalent to the Change command's edit, without copying.
            EditModuleType(moduleId, false);
        }

        /// <summary>
        /// Edits the module type.
        /// </summary>
        /// <param name="moduleId">The module ID to edit.</param>
        /// <param name="generateClone">Indicates whether the module type will be cloned.</param>
        private void EditModuleType(Guid moduleId, bool generateClone)
        {
            // When copying, the dialog edits the clone, so the type fetched here is left
            // unchanged.
            ModuleTypePresentationAdapter orginalModule = BusinessAccess.ModuleFacade.GetModuleType(moduleId);
            ModuleTypePresentationAdapter module = generateClone ? CloneModuleType(orginalModule) : orginalModule;
            var dlg = new EditModuleTypeDialog(module);
            if (dlg.RunOnce())
            {
                UpdateModuleInTree(module);
                RefreshModuleDataInternal();
            }
        }

        /// <summary>
        /// Clones module type.
        /// </summary>
        private ModuleTypePresentationAdapter CloneModuleType(ModuleTypePresentationAdapter module)
        {
            // Starts from a fresh type from the facade and copies every public property that can
            // be both read and written, except ManagedEntityId and IsUserDefined, so the clone
            // keeps its own values for those two.
            var clone = BusinessAccess.ModuleFacade.NewModuleType();

            clone.GetType().GetProperties().Where(x => x.CanRead && x.CanWrite && x.Name != "ManagedEntityId" && x.Name != "IsUserDefined")
                 .Iter(x => x.SetValue(clone, x.GetValue(module, null), null));

            // The new name comes from the translator formatting the copied name, then passes
            // through GetValidName for the clone's manufacturer.
            string translatedFormatedString = Translator.TranslateFormatted("lblModKopieVonText", clone.Name);
            clone.Name = BusinessAccess.ModuleFacade.GetValidName(clone.ModuleManufacturerID, translatedFormatedString);

            // These reset after the reflective copy, which would otherwise have carried over the
            // source's identifiers.
            clone.ModuleTypeID = Guid.Empty;
            clone.ID = null;

            return clone;
        }

        /// <summary>
        /// Deletes the module type.
        /// </summary>
        /// <param name="moduleId">The module id.</param>
        private void DeleteModuleType(Guid moduleId)
        {
            try
            {
                // The visitor gathers the module types used by generators in the open project.
                // With no project open the list stays empty and the usage check passes.
                Action<IManagedEntityPresentationAdapter> visitor = null;
                List<ModuleTypePresentationAdapter> projectModuleTypes = new List<ModuleTypePresentationAdapter>();
                if(BusinessAccess.ProjectFacade.GetProject() != null)
                {
                    ProjectPresentationAdapter project = BusinessAccess.ProjectFacade.GetProject();
                    visitor = managedEntity => {
                                                               GeneratorPresentationAdapter generator = managedEntity as GeneratorPresentationAdapter;
                                                               if(generator != null && generator.PvModule != null && !projectModuleTypes.Contains<IManagedEntityPresentationAdapter>(managedEntity))
                                                               {
                                                                   projectModuleTypes.Add(generator.PvModule);
                                                               }
                                                           };
                    ((AbstractSingleEntityPresentationAdapter<ProjectPresentationAdapter>) project).Visit(visitor);
                }

                // If the type is used in the project, an ApplicationException carrying a message
                // key is thrown. The catch below turns it into an error message and no deletion is
                // offered.
                var myDelModul = projectModuleTypes.Where(x => x.ModuleTypeID == moduleId);

                if(myDelModul.Any())
                {
                    throw new ApplicationException("FehlerTxt57");
                }

                Action buildModulTable = () =>
                    {
                        // Iterates backwards so RemoveAt does not shift entries that have not been
                        // checked yet.
                        for(int i = Favorites.Count - 1; i >= 0; i--)
                        {
                            if(Favorites[i].ModuleTypeID == moduleId)
                            {
                                Favorites.RemoveAt(i);
                            }
                        }

                        // Favorites are stored before the type is deleted, and the tree node is
                        // removed afterwards; RemoveModuleFromTree throws if the node is already
                        // gone.
                        BusinessAccess.UserSettingsFacade.StoreModuleFavorites(Favorites);
                        BusinessAccess.ModuleFacade.DeleteModuleType(moduleId);
                        RemoveModuleFromTree(moduleId);
                        RefreshModuleDataInternal();
                    };
                // The deletion lives only in this callback, which is handed to TriggerUserDecision
                // together with a message key.
                BusinessAccess.MessageDispatcher.TriggerUserDecision("FehlerTxt53", buildModulTable, false, false);
            }
            catch(ApplicationException e)
            {
                // Only ApplicationException is caught here; its message, the key thrown above,
                // goes to the error dispatcher.
                BusinessAccess.MessageDispatcher.TriggerErrorMessage(e.Message, false);
            }
        }

        /// <summary>
        /// Deletes the module manufacturer.
        /// </summary>
        /// <param name="manufacturerId">The module information.</param>
        private void DeleteModuleManufacturer(Guid manufacturerId)
        {
            // Like module deletion, the manufacturer is deleted only inside the callback passed to
            // TriggerUserDecision, followed by its removal from the tree and a refresh.
            Action buildHermanTable = () =>
            {
                BusinessAccess.ModuleFacade.DeleteModuleManufacturer(manufacturerId);
                RemoveManufacturerFromTree(manufacturerId);
                RefreshModuleDataInternal();
            };

            BusinessAccess.MessageDispatcher.TriggerUserDecision("FehlerTxt52", buildHermanTable, false, false);
        }

        /// <summary>
        /// Favorites the module.
        /// </summary>
        /// <param name="moduleId">The module id.</param>
        private void FavoriteModuleType(Guid moduleId)
        {
            // The type is fetched again from the facade instead of reusing SelectedModul. This
            // addition is persisted only by the store in OnDialogClosed.
            var module = BusinessAccess.ModuleFacade.GetModuleType(moduleId);
            Favorites.Add(module);
            // Switches the active area so the favorites list is the one shown after adding.
            SelectedArea = DialogAreas.Favorites;
        }

        /// <summary>
        /// Moves the favorite up.
        /// </summary>
        /// <param name="item">The item.</param>
        private void MoveFavoriteUp(ModuleTypePresentationAdapter item)
        {
            // Moving up from index 0 gives -1, so nothing happens. For example, with three
            // favorites, moving the item at index 2 up places it at index 1.
            int oldIndex = Favorites.IndexOf(item);
            int newIndex = oldIndex - 1;
            if(newIndex >= 0)
            {
                Favorites.Move(oldIndex, newIndex);
                // Reassigning the selection keeps the moved item highlighted after Move.
                SelectedFavorite = item;
            }
        }

        /// <summary>
        /// Moves the favorite down.
        /// </summary>
        /// <param name="item">The item.</param>
        private void MoveFavoriteDown(ModuleTypePresentationAdapter item)
        {
            int oldIndex = Favorites.IndexOf(item);
            int newIndex = oldIndex + 1;
            // With three favorites, moving the item at index 2 down gives 3, which is not less
            // than Count, so nothing happens.
            if(newIndex < Favorites.Count)
            {
                Favorites.Move(oldIndex, newIndex);
                SelectedFavorite = item;
            }
        }

        /// <summary>
        /// Unfavorites the module type.
        /// </summary>
        /// <param name="item">The module.</param>
        private void UnfavoriteModuleType(ModuleTypePresentationAdapter item)
        {
            // The callback removes SelectedFavorite as it is when the callback runs, then stores
            // the favorites at once.
            Action favUnfav = () =>
                {
                    Favorites.Remove(SelectedFavorite);
                    BusinessAccess.UserSettingsFacade.StoreModuleFavorites(Favorites);
                };
            BusinessAccess.MessageDispatcher.TriggerUserDecision("FehlerTxt54", favUnfav, false, false);
        }

        /// <summary>
        /// Called after every successful change. It sets the refresh flag, reloads the user-defined
        /// list and reapplies the current search with expansion kept, so nodes added or renamed
        /// follow the filter.
        /// </summary>
        private void RefreshModuleDataInternal()
        {
            using(MouseStateIndicator.Wait)
            {
                _requiresGlobalRefresh = true;
                LoadUserModules();
                DoSearch(true);
            }
        }

        /// <summary>
        /// Called, when the dialog is closed.
        /// </summary>
        protected override void OnDialogClosed()
        {
            using (MouseStateIndicator.Wait)
            {
                // Favorites are always stored on close. The two global events are raised only when
                // a create, edit or delete happened during this dialog.
                BusinessAccess.UserSettingsFacade.StoreModuleFavorites(Favorites);
                if (_requiresGlobalRefresh)
                {
                    BusinessAccess.EventModel.TriggerModuleManufacturerChanged();
                    BusinessAccess.EventModel.TriggerModulesChanged();
                }
            }
        }

        /// <summary>
        /// Called when a tree view item collection changes.
        /// </summary>
        /// <param name="sender">The changed collection.</param>
        /// <param name="e">The event arguments.</param>
        private void OnTreeViewItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Keeps the subscriptions in line with the tree. Added manufacturers get their Modules
            // collection hooked, and every added node gets the selection handler; removed nodes
            // are unhooked the same way.
            if (e.NewItems != null)
            {
                foreach (INotifyPropertyChanged item in e.NewItems)
                {
                    // add event handler for when manufacturer modules list changes
                    if(item is ManufacturerTreeViewItem)
                    {
                        ((ManufacturerTreeViewItem)item).Modules.CollectionChanged += OnTreeViewItemsCollectionChanged;
                    }
                    // add event handler for when a manufacturer or a module type is selected etc.
                    item.PropertyChanged += OnTreeViewItemPropertyChanged;
                }
            }
            if(e.OldItems != null)
            {
                foreach (INotifyPropertyChanged item in e.OldItems)
                {
                    // remove event handler for when manufacturer modules list changes
                    if(item is ManufacturerTreeViewItem)
                    {
                        ((ManufacturerTreeViewItem)item).Modules.CollectionChanged -= OnTreeViewItemsCollectionChanged;
                    }
                    // remove event handler for when a manufacturer or a module type is selected etc.
                    item.PropertyChanged -= OnTreeViewItemPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Called when the user selects another module type item.
        /// </summary>
        /// <param name="sender">If "IsSelected" was changed the sender must be the tree view model item. This method sets the belonging module type as selected.</param>
        /// <param name="e">If other properties than "IsSelected" are changed the method will do nothing.</param>
        private void OnTreeViewItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsSelected changes matter. A module node that becomes selected loads its type
            // into SelectedModul, while a module node that becomes deselected changes nothing.
            if(e.PropertyName == "IsSelected")
            {
                if (sender is ModuleTypeTreeViewItem)
                {
                    ModuleTypeTreeViewItem modIndex = (ModuleTypeTreeViewItem)sender;
                    if (modIndex.IsSelected)
                    {
                        // get module type information 
                        SelectedModul = BusinessAccess.ModuleFacade.GetModuleType(modIndex.ID);
                    }
                }
                else
                {
                    // deselect everything
                    SelectedModul = null;
                }
            }
        }

        /// <summary>
        /// Detaches the handlers from Result, each Modules collection and each module node, then
        /// lets the base class finish disposing.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // remove event handler
                foreach (ManufacturerTreeViewItem item in Result)
                {
                    foreach (ModuleTypeTreeViewItem modIndex in item.Modules)
                    {
                        modIndex.PropertyChanged -= OnTreeViewItemPropertyChanged;
                    }
                    item.Modules.CollectionChanged -= OnTreeViewItemsCollectionChanged;
                }
                Result.CollectionChanged -= OnTreeViewItemsCollectionChanged;
            }

            base.Dispose(isDisposing);
        }
    }
}
