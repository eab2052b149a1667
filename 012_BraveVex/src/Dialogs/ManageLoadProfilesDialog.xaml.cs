/*
 * Lists the user-defined load profiles and shows consumption data for the selected one. The list
 * is read through BusinessAccess.LoadProfileFacade and is replaced with a fresh collection after a
 * create or a confirmed delete. Setting SelectedLoadProfile also fetches that profile's
 * consumption data. The New, Edit and Delete commands are registered with the view's command
 * handler, and Edit and Delete are enabled only while a profile is selected. Delete is refused
 * with a translated error when the profile is the one assigned to the current project.
 */
namespace BraveVex.Dialogs
{
    using System;
    using System.Linq;
    using RENMENO.EvbeZa.Common;
    using RENMENO.EvbeZa.Contracts.Types;
    using RENMENO.EvbeZa.Internationalization;
    using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
    using RENMENO.EvbeZa.WpfCommon.Commands;
    using BraveVex.Commands;

    /// <summary>
    /// This class implements the functionality of the Load-Profile overview dialog
    /// </summary>   
    public class ManageLoadProfilesDialog : DialogModel
    {
        /// <summary>
        /// Backing fields; each setter below raises a change notification after storing its value.
        /// </summary>
        private RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters.LoadProfilePresentationAdapter selectedLoadProfile;
        private NotifyingArrayList<RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters.LoadProfilePresentationAdapter> loadProfiles;
        private RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters.ConsumptionDataPresentationAdapter consumptionData;

        public NotifyingArrayList<RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters.LoadProfilePresentationAdapter> LoadProfiles
        {
            get
            {
                return this.loadProfiles;
            }

            set
            {
                this.loadProfiles = value;
                this.OnPropertyChanged(() => this.LoadProfiles);
            }
        }

        public RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters.ConsumptionDataPresentationAdapter ConsumptionData
        {
            get
            {
                return this.consumptionData;
            }

            set
            {
                this.consumptionData = value;
                this.OnPropertyChanged(() => this.ConsumptionData);
            }
        }

        /// <summary>
        /// Setting a profile loads its consumption data before SelectedLoadProfile's own
        /// notification is raised, so bound views see the new data first.
        /// </summary>
        public RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters.LoadProfilePresentationAdapter SelectedLoadProfile
        {
            get
            {
                return this.selectedLoadProfile;
            }

            set
            {
                this.selectedLoadProfile = value;
                this.ConsumptionData = BusinessAccess.LoadProfileFacade.GetConsumptionData(value);
                this.OnPropertyChanged(() => this.SelectedLoadProfile);
            }
        }

        /// <summary>
        /// Initializes a new instance of the ManageLoadProfilesDialog class.
        /// </summary>
        public ManageLoadProfilesDialog()
        {
            // The title comes from a translation key rather than literal text.
            this.Title = this.Translator.TranslateString("dlgVerbrProfilAlleText");
            this.RefreshLoadProfiles();
            // With no user-defined profiles nothing is selected, and Edit and Delete stay disabled
            // through the checks in SetCommands.
            if (this.LoadProfiles.Count > 0)
            {
                this.SelectedLoadProfile = this.LoadProfiles[0];
            }
        }

        /// <summary>
        /// Registers the commands given by the view.
        /// </summary>
        /// <param name="commandHandler">The command handler given by the view.</param>
        protected override void SetCommands(ICommandHandler commandHandler)
        {
            base.SetCommands(commandHandler);
            commandHandler.Register(LoadProfileCommands.New, this.OnNew);
            // The can-execute lambdas read SelectedLoadProfile, so these commands can run only
            // while a profile is selected.
            commandHandler.Register(LoadProfileCommands.Edit, () => this.SelectedLoadProfile != null, this.OnEdit);
            commandHandler.Register(LoadProfileCommands.Delete, () => this.SelectedLoadProfile != null, this.OnDelete);           
        }

        /// <summary>
        /// Loads the user defined load profiles from database.
        /// </summary>
        private void RefreshLoadProfiles()
        {
            // Assigns a new collection instead of changing the old one, and the setter announces
            // the change; the selected profile is not touched here.
            this.LoadProfiles = new NotifyingArrayList<RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters.LoadProfilePresentationAdapter>(BusinessAccess.LoadProfileFacade.GetUserDefinedLoadProfiles());
        }

        /// <summary>
        /// Creates a new user defined load profile.
        /// </summary>
        public void OnNew()
        {
            // A null profile with the UserDefined type is passed for a new profile.
            var dlg = new EditLoadProfileDialog(null, ProfileType.UserDefined);
            dlg.RunOnce();
            // The list is reloaded after RunOnce returns, so a profile created in the dialog
            // appears.
            this.RefreshLoadProfiles();
        }

        /// <summary>
        /// Edits an user defined load profile.
        /// </summary>
        public void OnEdit()
        {
            // The list is not reloaded here; the edited adapter instance stays in LoadProfiles.
            var dlg = new EditLoadProfileDialog(this.SelectedLoadProfile, ProfileType.UserDefined);
            dlg.RunOnce();
        }

        /// <summary>
        /// Deletes an user defined load profile.
        /// </summary>
        public void OnDelete()
        {
            try
            {
                // The project's own load profile is matched by ProfileID, not by reference, before
                // anything is deleted.
                ProjectPresentationAdapter checkProject = BusinessAccess.ProjectFacade.GetProject();
                if (checkProject != null && checkProject.LoadProfile != null && this.SelectedLoadProfile.ProfileID == checkProject.LoadProfile.ProfileID)
                {
                    // The exception message is a translation key; the catch below passes it to the
                    // error display.
                    throw new ApplicationException("Error_DeleteLoadprofileProject");
                }

                TranslationKey question = (TranslationKey)"Check_Delete_Loadprofile";
                // Deleting and reloading happen only in this callback, which runs when the user
                // confirms; it reads SelectedLoadProfile at that time, not when the question was
                // asked.
                Action yesDelegate = () =>
                    {
                        BusinessAccess.LoadProfileFacade.DeleteLoadProfile(this.SelectedLoadProfile);                                                
                        this.RefreshLoadProfiles();
                    };
                BusinessAccess.MessageDispatcher.TriggerUserDecision(question, yesDelegate, false, false);
            }
            catch (ApplicationException ex)
            {
                BusinessAccess.MessageDispatcher.TriggerErrorMessage((TranslationKey)ex.Message, false);
            }
        }
    }
}
