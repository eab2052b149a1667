using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Common.UnitsOfMeasure;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Utilities;

namespace RENMENO.EvbeZa.Domain.Settings
{
    /// <summary>
    /// An empty namespace and IsNullable=false keep the root element plain, so an existing settings
    /// file still deserializes.
    /// </summary>
    [XmlRoot("UserSettings", Namespace = "", IsNullable = false)]
    public class UserSettings : AbstractManagedEntity
    {
        #region Backup/Restore
        /// <summary>
        /// Defines the installationsettings location which is taken when an new project is opened.
        /// </summary>
        public Guid LocationIDForNewProject { get; set; }

        /// <summary>
        /// Defines the folder where the pdf will be store after creation.
        /// </summary>
        public string FolderForPDFFiles { get; set; }

        /// <summary>
        /// Defines the folder for the project dialogs.
        /// </summary>
        public string FolderForProject { get; set; }

        /// <summary>
        /// Defines the currently used language in the application.
        /// </summary>
        public string CurrentLanguage { get; set; }

        /// <summary>
        /// Defines which projects were opened recently.
        /// </summary>
        public ObservableCollection<string> RecentProjects { get; set; }

        /// <summary>
        /// Defines the number of recently opend projects.
        /// </summary>
        public int NumberOfRecentProjects { get; set; }

        /// <summary>
        /// Defines the letterhead for the offer documentation.
        /// </summary>
        public string LetterHead { get; set; }

        /// <summary>
        /// Defines the letterhead information - most propbaly the address.
        /// </summary>
        public string LetterHeadInfo { get; set; }

        /// <summary>
        /// Defines if a logo should be placed within letterhead information.
        /// </summary>
        public bool LetterHeadHasPicture { get; set; }

        /// <summary>
        /// Defines the image for the letterhead logo.
        /// </summary>
        [XmlIgnore]
        public Bitmap LetterHeadPicture { get; set; }

        /// <summary>
        /// GDI+ may not be serializable to xml so we transform the picture as byte array.
        /// </summary>
        public byte[] LetterHeadPictureBytes
        {
            get
            {
                // The Bitmap is converted to bytes on each read, so every serialization re-encodes
                // the image.
                if (LetterHeadPicture != null)
                {
                    TypeConverter converter = TypeDescriptor.GetConverter(LetterHeadPicture.GetType());
                    return (byte[])converter.ConvertTo(LetterHeadPicture, typeof(byte[]));
                }

                return null;
            }
            set
            {
                if (value != null)
                    LetterHeadPicture = new Bitmap(new MemoryStream(value));
                else
                    LetterHeadPicture = null;
            }
        }

        /// <summary>
        /// Defines all selected ResultFields to be represented in the result table
        /// in the specified order.
        /// </summary>
        public NotifyingArrayList<ResultFields> SelectedResultFields { get; set; }

        /// <summary>
        /// Defines all Guids of ModuleTypes which are marked as favorites by the user.
        /// </summary>
        public NotifyingArrayList<Guid> ModuleTypeFavorites { get; set; }

        /// <summary>
        /// Defines the filter settings for the inverter types suggestions the user has given.
        /// This settings are also significant for the calculation evaluation.
        /// </summary>
        public InverterTypeFilterSettings InvFilterSettings { get; set; }

        /// <summary>
        /// Defines the temperature scale to be used (celcius or fahrenheit).
        /// </summary>
        public TemperatureScale TemperatureScale { get; set; }

        /// <summary>
        /// Defines the linear measurement system to be used (metric or imperial)
        /// </summary>
        public UnitOfMeasureSystem LinearMeasurementSystem { get; set; }

        /// <summary>
        /// Defines if project item messages should be displayed or not
        /// </summary>
        public bool ShowMessagesOverview { get; set; }

        /// <summary>
        /// Defines if update checks are enabled
        /// </summary>
        public bool IsAutoUpdateActive { get; set; }

        /// <summary>
        /// Defines if user confirmations for update installations are disabled
        /// </summary>
        public bool IsAutoUpdateDialogActive { get; set; }

        /// <summary>
        /// Defines how often the auto update is triggered
        /// </summary>
        [XmlIgnore]
        public TimeSpan UpdateInterval { get; set; }

        /// <summary>
        /// Stores the tick count of the TimeSpan for serialization
        /// (still serializes the timespan string otherwise)
        /// </summary>
        public long UpdateIntervalTicks 
        { 
            get
            {
                // Stored as ticks so the value round-trips exactly. For example, one day is
                // 864000000000.
                return UpdateInterval.Ticks;
            } 
            set
            {
                UpdateInterval = new TimeSpan(value);
            }
        }

        /// <summary>
        /// Defines the version of the update server up until informatios where skipped
        /// </summary>
        [XmlIgnore]
        public Version SkipMessageVersion { get; set; }

        /// <summary>
        /// Defines the string data of the SkipMessageVersion.
        /// SkipMessageVersion won't be serialized correctly
        /// probably because of no default constructor
        /// </summary>
        public string SkipMessageVersionString
        {
            get
            {
                // This throws if SkipMessageVersion has been set to null. The constructor sets it
                // to 0.0.
                return SkipMessageVersion.ToString();
            }
            set
            {
                // The Version constructor throws on null or malformed text. An empty element in
                // the file fails here.
                SkipMessageVersion = new Version(value);
            }
        }

        /// <summary>
        /// Defines the message entries currently set by the user
        /// </summary>
        public List<MessageResultEntry> MessageResults { get; set; }
        #endregion

        /// <summary>
        /// Defines whether virtual subprojects should be showed as a default in solutions
        /// </summary>
        public bool ShowVirtualSubprojects { get; set; }

        /// <summary>
        /// Defines the maximum number of virtual subprojects to be displayed in a solution.
        /// </summary>
        public int MaxNumberOfVirtualSubprojects { get; set; }

        /// <summary>
        /// Defines the preference the user has set in solution proposals.
        /// Will have no effect on automatically searched solutions.
        /// </summary>
        public RecommendationType LayoutRecommendation { get; set; }

        /// <summary>
        /// Defines the budget for inverters in percent on which the algorithm should
        /// be tuned for cost optimized solutions.
        /// </summary>
        public int InverterInvestmentPercentage { get; set; }

        /// <summary>
        /// Defines whether the generator matrix should be refreshed when selected.
        /// </summary>
        public bool RefreshGeneratorMatrixOnSelection { get; set; }

        /// <summary>
        /// Defines how many solutions should be provided to select.
        /// </summary>
        public PropositionConfigurations PropositionConfiguration { get; set; }

        /// <summary>
        /// The defaults here apply to a new instance. During deserialization, the XmlSerializer
        /// replaces them with every value that is present in the file.
        /// </summary>
        public UserSettings()
        {
            this.FolderForPDFFiles = String.Empty;
            this.FolderForProject = String.Empty;

            this.ModuleTypeFavorites = new NotifyingArrayList<Guid>();
            this.RecentProjects = new ObservableCollection<string>();

            this.MessageResults = new List<MessageResultEntry>();

            // Initialized so that SkipMessageVersionString can be read before any version is set.
            // The value prints as "0.0".
            this.SkipMessageVersion = new Version();

            this.LayoutRecommendation = RecommendationType.Energetic;
            this.InverterInvestmentPercentage = 10;
            this.PropositionConfiguration = PropositionConfigurations.Default;
            this.MaxNumberOfVirtualSubprojects = 10;
            this.ShowVirtualSubprojects = false;
            this.ShowMessagesOverview = true;
        }
    }
}
