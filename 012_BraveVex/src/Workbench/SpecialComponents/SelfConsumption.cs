/*
 * Keeps a project's load profile choice in step with the load profiles usable for the project's
 * country. A change of profile type rebuilds Profiles, filtered to that type and sorted by name,
 * and selects the first entry. A change of selected profile is written to the project unless it
 * came from an internal refresh. InitializeModel rereads availability, type and selection on
 * construction, on the load-profiles-changed event, on a country change and after the manage
 * dialog.
 */
using System;
using System.Linq;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.WpfCommon.Commands;
using BraveVex.Commands;
using BraveVex.Dialogs;

namespace BraveVex.Workbench.SpecialComponents
{
    public class SelfConsumption : WorkbenchModel<ProjectPresentationAdapter>
    {
        /// <summary>
        /// True while the view model sets its own selection from the project, so the
        /// SelectedProfile notification does not write that selection back.
        /// </summary>
        private bool _isRefreshingInternal;

        #region Obserable Properties

        private bool hasAnyProfiles;
        public bool HasAnyProfiles
        {
            get
            {
                return hasAnyProfiles;
            }
            set
            {
                hasAnyProfiles = value;
                OnPropertyChanged(() => HasAnyProfiles);
            }
        }

        private bool hasResidentalProfiles;
        public bool HasResidentalProfiles
        {
            get
            {
                return hasResidentalProfiles;
            }
            set
            {
                hasResidentalProfiles = value;
                OnPropertyChanged(() => HasResidentalProfiles);
            }
        }

        private bool hasCommercialProfiles;
        public bool HasCommercialProfiles
        {
            get
            {
                return hasCommercialProfiles;
            }
            set
            {
                hasCommercialProfiles = value;
                OnPropertyChanged(() => HasCommercialProfiles);
            }
        }

        private bool hasUserDefinedProfiles;
        public bool HasUserDefinedProfiles
        {
            get
            {
                return hasUserDefinedProfiles;
            }
            set
            {
                hasUserDefinedProfiles = value;
                OnPropertyChanged(() => HasUserDefinedProfiles);
            }
        }

        public INotifyingList<LoadProfilePresentationAdapter> Profiles
        {
            get;
            private set;
        }

        private LoadProfilePresentationAdapter selectedProfile;
        public LoadProfilePresentationAdapter SelectedProfile
        {
            get
            {
                return selectedProfile;
            }
            set
            {
                // Stores the entry of Profiles with the same ProfileID rather than the passed
                // object, so the selection is an item of the bound list. Single throws unless
                // exactly one entry matches, so a non-null value must be present in Profiles.
                selectedProfile = value != null ? Profiles.Single(x => x.ProfileID == value.ProfileID) : null;
                OnPropertyChanged(() => SelectedProfile);
            }
        }

        private ProfileType selectedProfileType;
        public ProfileType SelectedProfileType
        {
            get
            {
                return selectedProfileType;
            }
            set
            {
                selectedProfileType = value;
                OnPropertyChanged(() => SelectedProfileType);
            }
        }
        #endregion

        public SelfConsumption(ProjectPresentationAdapter model, IWorkbenchModel parent) : base(model, parent)
        {
            Profiles = new NotifyingArrayList<LoadProfilePresentationAdapter>();
            // Removed again in Dispose; otherwise the event source keeps a reference to this view
            // model.
            BusinessAccess.EventModel.LoadProfilesChanged += InitializeModel;
            InitializeModel();
        }

        private void InitializeModel()
        {
            // Order matters: setting the type first rebuilds Profiles, which SetSelectedProfile
            // then searches for the project's profile.
            SetProfileAvailability();
            SetSelectedProfileType();
            SetSelectedProfile();
        }

        private void SetProfileAvailability()
        {
            var profiles = BusinessAccess.LoadProfileFacade.GetUsableLoadProfiles(Model.Country);

            // Each flag tells whether at least one usable profile of that type exists; all are
            // false when the list is empty.
            HasResidentalProfiles = profiles.Any(x => x.ProfileType == ProfileType.Residental);
            HasCommercialProfiles = profiles.Any(x => x.ProfileType == ProfileType.Commercial);
            HasUserDefinedProfiles = profiles.Any(x => x.ProfileType == ProfileType.UserDefined);
            // Availability uses the usable profiles for the country, as does LoadProfiles for the
            // profiles of a type.
            HasAnyProfiles = profiles.Count > 0;
        }

        private void SetSelectedProfileType()
        {
            // Setting the type triggers LoadProfiles, which selects the first profile; the flag
            // keeps that interim selection from being saved. A project without a profile falls
            // back to the enum's default value.
            _isRefreshingInternal = true;
            if (Model.LoadProfile != null)
            {
                SelectedProfileType = Model.LoadProfile.ProfileType;
            }
            else
            {
                SelectedProfileType = default(ProfileType);
            }
            _isRefreshingInternal = false;
        }

        private void SetSelectedProfile()
        {
            _isRefreshingInternal = true;
            // Keeps the project's profile only if the list for the current type contains it.
            // Example: project profile ID 7 and a list holding IDs 3 and 5 leave SelectedProfile
            // null.
            SelectedProfile = Model.LoadProfile != null && Profiles.Any(x => x.ProfileID == Model.LoadProfile.ProfileID) ? Model.LoadProfile : null;
            _isRefreshingInternal = false;
        }

        private void LoadProfiles()
        {
            Profiles.Clear();
            foreach (var profile in BusinessAccess.LoadProfileFacade.GetUsableLoadProfiles(Model.Country).Where(x => x.ProfileType == SelectedProfileType).OrderBy(x => x.Name))
            {
                Profiles.Add(profile);
            }
            // Outside an internal refresh, this selection reaches UpdateLoadProfileOnProject:
            // picking a new type in the view saves that type's first profile by name, or clears
            // the project's profile when the type has none.
            SelectedProfile = Profiles.FirstOrDefault();
        }

        private void UpdateLoadProfileOnProject()
        {
            _isRefreshingInternal = true;
            // The flag suppresses write-back from any SelectedProfile change raised while the
            // project is being updated.
            if (SelectedProfile != null)
            {
                BusinessAccess.ProjectOperations.SetLoadProfile(SelectedProfile.KeepAliveToken);
            }
            else
            {
                Model.LoadProfileManagedId = null;
            }
            _isRefreshingInternal = false;
        }

        protected override void SetCommands(ICommandHandler commandHandler)
        {
            commandHandler.Register(LoadProfileCommands.Manage, ManageLoadProfiles);
            base.SetCommands(commandHandler);
        }

        private void ManageLoadProfiles()
        {
            var customLoadProfilesDialog = new ManageLoadProfilesDialog();
            customLoadProfilesDialog.RunOnce();
            // Runs after RunOnce returns, rereading profiles that may have changed in the dialog.
            InitializeModel();
        }

        protected override void OnModelPropertyChanged(string propertyName)
        {
            // The usable profiles depend on the country, so a country change reruns the whole
            // initialization.
            if (propertyName == "Country")
            {
                InitializeModel();
            }
            base.OnModelPropertyChanged(propertyName);
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case "SelectedProfileType":
                    LoadProfiles();
                    break;
                case "SelectedProfile":
                    if (!_isRefreshingInternal) UpdateLoadProfileOnProject();
                    break;
            }
            base.OnPropertyChanged(propertyName);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                BusinessAccess.EventModel.LoadProfilesChanged -= InitializeModel;
            }
            base.Dispose(isDisposing);
        }
    }
}
