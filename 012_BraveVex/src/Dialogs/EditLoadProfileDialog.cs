/*
 * Dialog model that creates or edits a load profile and can attach imported consumption data. The
 * constructor either asks the facade for a fresh profile or loads the stored consumption data of
 * the given one. On confirm the profile is committed, its validation messages are copied into
 * ErrorModel, and only an error-free result is stored. Only after that does confirmation reach the
 * base class. The registered import command can replace ConsumptionData at any time before
 * confirm.
 */
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.Validation;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.WpfCommon.Commands;
using BraveVex.ApplicationState;
using BraveVex.ErrorModels;
using LoadProfilePA = RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters.LoadProfilePresentationAdapter;
using ConsumptionDataPA = RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters.ConsumptionDataPresentationAdapter;
using RENMENO.EvbeZa.Common.UnitsOfMeasure;
using RENMENO.EvbeZa.Domain;
using BraveVex.Commands;

namespace BraveVex.Dialogs
{
    public class EditLoadProfileDialog : DialogModel
    {
        private LoadProfilePA loadProfile;
        private ConsumptionDataPA consumptionData;
        private LoadProfileErrorModel errorModel;

        public LoadProfilePA LoadProfile
        {
            get { return loadProfile; }
            set
            {
                loadProfile = value;
                OnPropertyChanged(() => LoadProfile);
            }
        }
        public ConsumptionDataPA ConsumptionData
        {
            get { return consumptionData; }
            set
            {
                consumptionData = value;
                OnPropertyChanged(() => ConsumptionData);
            }
        }
        public LoadProfileErrorModel ErrorModel
        {
            get { return errorModel; }
            set
            {
                errorModel = value;
                OnPropertyChanged(() => ErrorModel);
            }
        }

        /// <summary>
        /// Passing null creates a new profile, which starts with ConsumptionData null, so confirm
        /// stores the profile alone unless an import runs.
        /// </summary>
        public EditLoadProfileDialog(LoadProfilePA loadProfile = null, ProfileType profileType = ProfileType.UserDefined)
        {
            if (loadProfile == null)
            {
                loadProfile = BusinessAccess.LoadProfileFacade.NewLoadProfile();
                loadProfile.EnergyUsageMeasuredValue.Value = 1000;
                // The profile type argument is applied to new profiles only; an existing profile
                // keeps its stored type.
                loadProfile.ProfileType = profileType;
            }
            else
                ConsumptionData = BusinessAccess.LoadProfileFacade.GetConsumptionData(loadProfile);
            LoadProfile = loadProfile;
            Title = Translator.TranslateString("dlgVerbrProfilNeuText");
            // A fresh error model means no errors exist until OnDialogConfirmed converts
            // validation messages.
            ErrorModel = new LoadProfileErrorModel();
        }

        /// <summary>
        /// The base registrations come first, and the import command is added on top of them.
        /// </summary>
        protected override void SetCommands(RENMENO.EvbeZa.WpfCommon.Commands.ICommandHandler commandHandler)
        {
            base.SetCommands(commandHandler);
            commandHandler.Register(GeneralCommands.ShowImportConsumptionDataDialog, OnShowImportConsumptionDataDialog);
        }

        /// <summary>
        /// Commit must run before the check, since its messages fill ErrorModel. With any error,
        /// nothing is stored and base.OnDialogConfirmed is not called.
        /// </summary>
        protected override void OnDialogConfirmed()
        {
            ValidationMessages validationMessages = LoadProfile.Commit();
            ValidationConverter.Convert(validationMessages, ErrorModel);

            if (!ErrorModel.HasErrors())
            {
                // The wait indicator is disposed when the block exits, even if a store call
                // throws.
                using (MouseStateIndicator.Wait)
                {
                    // The profile is stored first, and the consumption data is then stored against
                    // that profile.
                    BusinessAccess.LoadProfileFacade.StoreLoadProfile(LoadProfile);
                    if (ConsumptionData != null)
                    {
                        ConsumptionData.Commit();
                        BusinessAccess.LoadProfileFacade.StoreConsumptionData(LoadProfile, ConsumptionData);
                    }
                }
                base.OnDialogConfirmed();
            }
        }

        /// <summary>
        /// The import dialog runs to completion before its result is read. A null result leaves
        /// both ConsumptionData and EnergyUsage as they were, while an import totalling 3500 sets
        /// EnergyUsage to 3500.
        /// </summary>
        public void OnShowImportConsumptionDataDialog()
        {
            ImportConsumptionDataDialog d = new ImportConsumptionDataDialog(LoadProfile);
            d.RunOnce();
            if (d.ConsumptionData != null)
            {
                ConsumptionData = d.ConsumptionData;
                LoadProfile.EnergyUsage = ConsumptionData.TotalEnergy;
            }
        }
    }
}
