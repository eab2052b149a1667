/*
 * A bindable view of the user settings for the UI. Each settable property stores its value in a
 * private field, then calls OnPropertyChanged with a lambda naming that property, so bound views
 * refresh. The call happens on every assignment, even when the value is unchanged. No setter
 * checks ranges or nulls. The three program and settings folder properties have no field: each
 * read asks Tools for the path. The two letter-head texts fall back to translated default strings
 * while their fields are null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Common.UnitsOfMeasure;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Contracts;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Settings;
using RENMENO.EvbeZa.Domain.Utilities;
using RENMENO.EvbeZa.Business.Repositories;

namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters
{
    public class UserSettingsPresentationAdapter : AbstractSingleEntityPresentationAdapter<UserSettingsPresentationAdapter>
    {
        /// <summary>
        /// Guid.Empty, the field default, is what UserSettingsFacade.HasLocation treats as "no
        /// location" on the business settings object.
        /// </summary>
        private Guid locationIDForNewProject;
        private UnitOfMeasureSystem linearMeasurementSystem;
        private TemperatureScale temperatureScale;
        private string folderForPDFFiles;
        private string folderForProject;
        /// <summary>
        /// Assigning a new collection raises a change for RecentProjects; adding or removing
        /// entries inside the ObservableCollection raises only that collection's own events.
        /// </summary>
        private ObservableCollection<string> recentProjects;
        /// <summary>
        /// No bound against the size of recentProjects is kept here; zero or negative values are
        /// stored as given.
        /// </summary>
        private int numberOfRecentProjects;

        private string letterHead;
        private string letterHeadInfo;
        private bool letterHeadHasPicture;
        /// <summary>
        /// Independent of letterHeadHasPicture; setting one property never updates the other.
        /// </summary>
        private Bitmap letterHeadPicture;

        private NotifyingArrayList<ResultFields> selectedResultFields;

        private InverterTypeFilterSettings invFilterSettings;
        private string currentLanguage;

        private bool showMessagesOverview;

        private bool isAutoUpdateActive;
        private TimeSpan updateInterval;
        private bool isAutoUpdateDialogActive;

        private Version skipMessageVersion;

        /// <summary>
        /// A plain List, so adding entries raises no notification; only reassigning MessageResults
        /// does.
        /// </summary>
        private List<MessageResultEntry> messageResults;

        private bool showVirtualSubprojects;
        private int maxNumberOfVirtualSubprojects;

        private RecommendationType layoutRecommendation;

        /// <summary>
        /// Any int is accepted; nothing here clamps it to 0 through 100.
        /// </summary>
        private int inverterInvestmentPercentage;

        private bool refreshGeneratorMatrixOnSelection;

        private PropositionConfigurations propositionConfiguration;

        /// <summary>
        /// Forwards the managed id, release callback and adapter source to the base class
        /// unchanged.
        /// </summary>
        public UserSettingsPresentationAdapter(long managedId, Action<IManagedEntityPresentationAdapter, CallbackAction> releaseCallback, IPresentationAdapterSource factory)
            : base(managedId, releaseCallback, factory)
        {
        }

        /// <summary>
        /// Adds no setup beyond the base class; the fields keep their language defaults
        /// (Guid.Empty, null, 0, false) until a setter assigns them.
        /// </summary>
        protected override void AdditionalInitialization()
        {
        }

        public Guid LocationIDForNewProject
        {
            get
            {
                return locationIDForNewProject;
            }
            set
            {
                locationIDForNewProject = value;
                // The lambda names the property for the notification, so renaming the property
                // keeps the raised name in step.
                OnPropertyChanged(() => LocationIDForNewProject);
            }
        }

        public UnitOfMeasureSystem LinearMeasurementSystem
        {
            get
            {
                return this.linearMeasurementSystem;
            }
            set
            {
                this.linearMeasurementSystem = value;
                OnPropertyChanged(() => LinearMeasurementSystem);
            }
        }

        public TemperatureScale TemperatureScale
        {
            get
            {
                return this.temperatureScale;
            }
            set
            {
                this.temperatureScale = value;
                OnPropertyChanged(() => TemperatureScale);
            }
        }

        /// <summary>
        /// Read-only and recomputed on every get; with no setter, no change notification is ever
        /// raised for it.
        /// </summary>
        public string FolderForProgram
        {
            get
            {
                return Tools.GetApplicationPath();
            }
        }

        /// <summary>
        /// Like FolderForProgram, the path comes from Tools on each read and is not cached.
        /// </summary>
        public string FolderForProgramSettings
        {
            get
            {
                return Tools.GetProgramDataPath();
            }
        }

        /// <summary>
        /// The user data path is fetched from Tools on each read, and nothing is stored in this
        /// adapter.
        /// </summary>
        public string FolderForUserSettings
        {
            get
            {
                return Tools.GetUserDataPath();
            }
        }

        public string FolderForPDFFiles
        {
            get
            {
                return this.folderForPDFFiles;
            }
            set
            {
                this.folderForPDFFiles = value;
                OnPropertyChanged(() => FolderForPDFFiles);
            }
        }

        public string FolderForProject
        {
            get
            {
                return this.folderForProject;
            }
            set
            {
                this.folderForProject = value;
                OnPropertyChanged(() => FolderForProject);
            }
        }

        public ObservableCollection<string> RecentProjects
        {
            get
            {
                return this.recentProjects;
            }
            set
            {
                this.recentProjects = value;
                OnPropertyChanged(() => RecentProjects);
            }
        }

        public int NumberOfRecentProjects
        {
            get
            {
                return numberOfRecentProjects;
            }
            set
            {
                this.numberOfRecentProjects = value;
                OnPropertyChanged(() => NumberOfRecentProjects);
            }
        }

        #region Letter Head Presentation

        public string LetterHead
        {
            get
            {
                // Only null triggers the fallback; an empty string is returned as-is, so assigning
                // "" suppresses the default text.
                if (this.letterHead == null)
                {
                    // The translation is looked up on every read while the field is null and is
                    // never written back into letterHead.
                    return TranslationManager.TranslateString("BriefkopfDefText");
                }
                return letterHead;
            }
            set
            {
                this.letterHead = value;
                OnPropertyChanged(() => LetterHead);
            }
        }

        public string LetterHeadInfo
        {
            get
            {
                if (this.letterHeadInfo == null)
                {
                    // Same rule as LetterHead: only a null field falls back to the translated
                    // default, which is not stored.
                    return TranslationManager.TranslateString("BriefkopfExtraDefText");
                }
                return letterHeadInfo;
            }
            set
            {
                this.letterHeadInfo = value;
                OnPropertyChanged(() => LetterHeadInfo);
            }
        }

        public bool LetterHeadHasPicture
        {
            get
            {
                return this.letterHeadHasPicture;
            }
            set
            {
                this.letterHeadHasPicture = value;
                OnPropertyChanged(() => LetterHeadHasPicture);
            }
        }

        public Bitmap LetterHeadPicture
        {
            get
            {
                return this.letterHeadPicture;
            }
            set
            {
                this.letterHeadPicture = value;
                OnPropertyChanged(() => LetterHeadPicture);
            }
        }

        #endregion Letter Head

        /// <summary>
        /// Replacing the list notifies through this property; changes made inside the
        /// NotifyingArrayList rely on that list's own notification.
        /// </summary>
        public NotifyingArrayList<ResultFields> SelectedResultFields
        {
            get
            {
                return this.selectedResultFields;
            }
            set
            {
                this.selectedResultFields = value;
                OnPropertyChanged(() => SelectedResultFields);
            }
        }

        public InverterTypeFilterSettings InvFilterSettings
        {
            get
            {
                return invFilterSettings;
            }
            set
            {
                this.invFilterSettings = value;
                OnPropertyChanged(() => InvFilterSettings);
            }
        }

        public string CurrentLanguage
        {
            get
            {
                return this.currentLanguage;
            }
            set
            {
                this.currentLanguage = value;
                OnPropertyChanged(() => CurrentLanguage);
            }
        }

        public bool ShowMessagesOverview
        {
            get
            {
                return this.showMessagesOverview;
            }
            set
            {
                this.showMessagesOverview = value;
                OnPropertyChanged(() => ShowMessagesOverview);
            }
        }

        public bool IsAutoUpdateActive
        {
            get
            {
                return this.isAutoUpdateActive;
            }
            set
            {
                this.isAutoUpdateActive = value;
                OnPropertyChanged(() => IsAutoUpdateActive);
            }
        }

        /// <summary>
        /// No validation: zero or negative intervals are stored and reported like any other value.
        /// </summary>
        public TimeSpan UpdateInterval
        {
            get
            {
                return this.updateInterval;
            }
            set
            {
                this.updateInterval = value;
                OnPropertyChanged(() => UpdateInterval);
            }
        }

        public bool IsAutoUpdateDialogActive
        {
            get
            {
                return this.isAutoUpdateDialogActive;
            }
            set
            {
                this.isAutoUpdateDialogActive = value;
                OnPropertyChanged(() => IsAutoUpdateDialogActive);
            }
        }

        /// <summary>
        /// Null by default until a version is assigned.
        /// </summary>
        public Version SkipMessageVersion
        {
            get
            {
                return this.skipMessageVersion;
            }
            set
            {
                this.skipMessageVersion = value;
                OnPropertyChanged(() => SkipMessageVersion);
            }
        }

        public List<MessageResultEntry> MessageResults
        {
            get
            {
                return messageResults;
            }
            set
            {
                messageResults = value;
                OnPropertyChanged(() => MessageResults);
            }
        }

        public bool ShowVirtualSubprojects
        {
            get
            {
                return this.showVirtualSubprojects;
            }
            set
            {
                this.showVirtualSubprojects = value;
                OnPropertyChanged(() => ShowVirtualSubprojects);
            }
        }

        /// <summary>
        /// Stored independently of ShowVirtualSubprojects; nothing here links the two or checks for
        /// negative counts.
        /// </summary>
        public int MaxNumberOfVirtualSubprojects
        {
            get
            {
                return maxNumberOfVirtualSubprojects;
            }
            set
            {
                maxNumberOfVirtualSubprojects = value;
                OnPropertyChanged(() => MaxNumberOfVirtualSubprojects);
            }
        }

        public RecommendationType LayoutRecommendation
        {
            get
            {
                return this.layoutRecommendation;
            }
            set
            {
                this.layoutRecommendation = value;
                OnPropertyChanged(() => LayoutRecommendation);
            }
        }

        public int InverterInvestmentPercentage
        {
            get
            {
                return inverterInvestmentPercentage;
            }
            set
            {
                this.inverterInvestmentPercentage = value;
                OnPropertyChanged(() => InverterInvestmentPercentage);
            }
        }

        public bool RefreshGeneratorMatrixOnSelection
        {
            get
            {
                return this.refreshGeneratorMatrixOnSelection;
            }
            set
            {
                this.refreshGeneratorMatrixOnSelection = value;
                OnPropertyChanged(() => RefreshGeneratorMatrixOnSelection);
            }
        }

        public PropositionConfigurations PropositionConfiguration
        {
            get
            {
                return this.propositionConfiguration;
            }
            set
            {
                this.propositionConfiguration = value;
                OnPropertyChanged(() => PropositionConfiguration);
            }
        }
    }
}
