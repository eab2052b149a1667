/*
 * Loads and saves user settings as an XML file in the user data folder, with one file name per
 * minor version. Loading falls back to the newest former version's file when the current one is
 * missing, fills in a missing measurement system, result-field list or inverter filter, and
 * attaches the result through FnAttach; any exception replaces it with freshly built defaults. The
 * project folder is created afterwards if it does not exist. FnGetNew and FnAttach must be set
 * before LoadUserSettings runs.
 */
using System;
using System.IO;
using System.Linq;
using RENMENO.EvbeZa.Common.UnitsOfMeasure;
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Settings;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.Utilities;
using System.Collections.Generic;

namespace RENMENO.EvbeZa.Business.Repositories.Implementation
{
    internal class UserSettingsRepository : AbstractRepository<IUserSettingsDataAccess>, IUserSettingsRepository
    {
        public Func<UserSettings> FnGetNew { get; set; }

        public Action<IManagedEntity> FnAttach { get; set; }

        public UserSettingsRepository(IRepositoryFactory factory, IUserSettingsDataAccess dataAccess)
            : base(factory, dataAccess)
        {
        }

        /// <summary>
        /// Version 2.0 maps to the file name with no suffix; every other version inserts
        /// ".Major.Minor", e.g. 2.1 gives ".2.1" before ".xml". Version equality also compares
        /// build and revision, so 2.0.0 is not equal to 2.0 and gets ".2.0".
        /// </summary>
        private string GetPath(Version version)
        {
            var filenameTemplate = "SunnyDesign.UserSettings{0}.xml";
            var version_ = string.Empty;

            if (version != new Version(2, 0))
            {
                version_ = "." + version.ToString(2);
            }

            filenameTemplate = string.Format(filenameTemplate, version_);
            return Path.Combine(Tools.GetUserDataPath(), filenameTemplate);
        }

        private string GetPath()
        {
            return GetPath(Tools.GetMinorVersion());
        }

        public UserSettings LoadUserSettings()
        {
            UserSettings settings = null;
            
            try
            {
                string path = GetPath();

                if (!File.Exists(path))
                {
                    // Migration from previous version
                    var version = Tools.GetFormerVersions().LastOrDefault(x => File.Exists(GetPath(x)));
                                                                                                                                    
                    // LastOrDefault takes the last former version, in list order, whose file
                    // exists; when none exists, the current path is kept.
                    if (version != null)
                    {
                        path = GetPath(version);
                    }
                }

                settings = this.DataAccess.LoadUserSettings(path);
                AdjustUserSettings(settings);
                // An exception from adjusting or attaching also ends in the catch, which discards
                // the loaded settings and uses defaults.
                this.FnAttach(settings);
            }
            catch (Exception)
            {
                settings = GetDefaultSettings();
            }

            // Runs for loaded and default settings alike, so the project folder exists after every
            // load.
            if (!Directory.Exists(settings.FolderForProject))
            {
                Directory.CreateDirectory(settings.FolderForProject);
            }

            return settings;
        }

        public void SaveUserSettings(UserSettings userSettings)
        {
            // Always writes to the current version's path, so settings read from a former
            // version's file are saved under the new name.
            DataAccess.SaveUserSettings(userSettings, GetPath());
        }

        private UserSettings GetDefaultSettings()
        {
            var settings = this.FnGetNew();
            settings.NumberOfRecentProjects = 4;
            settings.FolderForPDFFiles = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"RENMENO\SunnyDesign 2");
            settings.FolderForProject = settings.FolderForPDFFiles;
            settings.IsAutoUpdateActive = true;
            settings.IsAutoUpdateDialogActive = true;
            // Seven days between update checks.
            settings.UpdateInterval = new TimeSpan(7, 0, 0, 0);
            SetDefaultMeasurementSystem(settings);
            SetDefaultInvFilterSettings(settings);
            SetDefaultResultFields(settings);

            return settings;
        }

        private void SetDefaultMeasurementSystem(UserSettings settings)
        {
            System.Globalization.CultureInfo cultureInfo = System.Globalization.CultureInfo.CurrentCulture;
            // Any culture name containing "en", such as "en-GB", selects AngloAmerican; every
            // other name selects SI.
            if (cultureInfo.Name.Contains("en"))
            {
                settings.LinearMeasurementSystem = UnitOfMeasureSystem.AngloAmerican;
            }
            else
            {
                settings.LinearMeasurementSystem = UnitOfMeasureSystem.SI;
            }
        }


        private void SetDefaultResultFields(UserSettings settings)
        {
            // Replaces any existing list with a new one holding every entry from GetResultFields.
            settings.SelectedResultFields = new NotifyingArrayList<ResultFields>();
            foreach (ResultFields resultField in GetResultFields())
            {
                settings.SelectedResultFields.Add(resultField);
            }
        }

        private void SetDefaultInvFilterSettings(UserSettings settings)
        {
            var filter = new InverterTypeFilterSettings()
            {
                IncludeSunnyBoy = true,
                IncludeSunnyCentral = true,
                IncludeSunnyMiniCentral = true,
                IncludeSunnyTripower = true,
                RestrictByLocation = true,
                RestrictByRelevance = true,
            };

            settings.InvFilterSettings = filter;
    }

    /// <summary>
    /// Only a None measurement system or a null list or filter is replaced, so values stored in the
    /// file are kept.
    /// </summary>
    private void AdjustUserSettings(UserSettings settings)
        {
            if (settings.LinearMeasurementSystem == UnitOfMeasureSystem.None)
            {
                SetDefaultMeasurementSystem(settings);
            }
            if (settings.SelectedResultFields == null)
            {
                SetDefaultResultFields(settings);
            }
            if (settings.InvFilterSettings == null)
            {
                SetDefaultInvFilterSettings(settings);
            }
        }

        public IList<ResultFields> GetResultFields()
        {
            // The list starts with default(ResultFields), followed by the named fields; a new list
            // is built on each call.
            var resultFields = new ResultFields[] { default(ResultFields), ResultFields.GeneratorPeak, ResultFields.InverterCount, ResultFields.ACNominalPower, 
                ResultFields.ACEffectivePower, ResultFields.EffectivePowerRatio, ResultFields.YearlyEnergyYield, ResultFields.EnergyUsability, 
                ResultFields.InvEffectiveness, ResultFields.PerformanceRatio, ResultFields.SpecEnergyYield, ResultFields.CableLosses, 
                ResultFields.ImbalanceLoad, ResultFields.SelfConsumption };
            return resultFields.ToList<ResultFields>();

        }
    }
}
