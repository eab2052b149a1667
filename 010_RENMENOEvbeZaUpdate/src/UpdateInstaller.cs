using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Ionic.Zip;
using RENMENO.EvbeZa.Business;
using RENMENO.EvbeZa.Business.Repositories;
using RENMENO.EvbeZa.Business.Repositories.Implementation;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Data.DataAccess;
using EvbeZa.Data.MSAccess;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Settings;
using RENMENO.EvbeZa.Domain.Utilities;
using RENMENO.EvbeZa.Internationalization;

namespace RENMENO.EvbeZa.Update
{
	/// <summary>
	/// Core class of the update functionality. This class takes care of installing
	/// updates of all kinds (software, database and documentation).
	/// </summary>
	public class UpdateInstaller
	{
		#region " Properties "

		/// <summary>
		/// Gets or sets the translation manager.
		/// </summary>
		/// <value>The translation manager which provides translated text.</value>
		protected RENMENO.EvbeZa.Internationalization.ITranslationManager Translation { get; private set; }

		#endregion

		#region " Events "

		/// <summary>
		/// Occurs, when new progress is here.
		/// </summary>
		public event ProgressChangedEventHandler ProgressChanged;

		#endregion

		#region " Fields "

		private IBusinessFacade _businessFacade;
		private GlobalSettings _globalSettings;
		private string _currentFileName;

		private string _tempRepositoryPath;

		private long _filesToUpdate;
		private long _filesUpdated;

		#endregion

		#region " Constructors "

		/// <summary>
		/// Initializes a new instance of the <see cref="UpdateInstaller"/> class.
		/// </summary>
		/// <param name="businessFacade">The business facade.</param>
		public UpdateInstaller(IBusinessFacade businessFacade)
		{
			_businessFacade = businessFacade;
			_globalSettings = businessFacade.GlobalSetting;
			Translation = TranslationManager.Instance;
		}

		#endregion

		#region " Public methods "

		/// <summary>
		/// Installs the pending updates.
		/// </summary>
		public void InstallAll()
		{
			// Entries are consumed from the head of this live settings list, so the list is both
			// the work queue and the persisted record of what is still pending.
			NotifyingArrayList<UpdateFileInformation> pendingUpdates = _globalSettings.PendingUpdates;

			if (pendingUpdates.Count <= 0)
			{
				return;
			}

			// Captured once before the loop because the list shrinks as it drains; progress math
			// in UpdateRepositories divides by this total.
			_filesToUpdate = pendingUpdates.Count;
			_filesUpdated = 0;

			// Indicate updating is going on.
			string statusText = Translation.TranslateString("lblUpdateStatus2Text");
			OnProgressChanged(statusText, 0);

			while (pendingUpdates.Count > 0)
			{
				UpdateFileInformation updateFile;

				// Only NotSupportedException is swallowed; any other failure propagates out of the
				// loop, leaving the rest of the list pending and settings unsaved, but the failing
				// entry is still removed by the finally.
				try
				{
					// Missing files are skipped silently yet still dequeued and counted, so a
					// vanished download never blocks later entries.
					updateFile = pendingUpdates[0];

					if (File.Exists(updateFile.Path))
					{
						_currentFileName = Path.GetFileName(updateFile.Path);

						if (Path.GetExtension(updateFile.Path) == ".zip")
						{
							InstallSingleArchive(updateFile.Path, updateFile.Version);
						}
						else
						{
							InstallSingleFile(updateFile.Path, updateFile.Version);
						}
					}
				}
				catch (NotSupportedException)
				{
					// Some file types might be invalid, but that's OK.
				}
				finally
				{
					// Removing in finally guarantees the loop terminates: every pass shrinks the
					// list by one whatever the outcome.
					pendingUpdates.RemoveAt(0);
					_filesUpdated++;
				}
			}

			// Settings are saved once after the whole batch, so the version fields set per file
			// are only persisted here (except the news file, which saves itself).
			_globalSettings.LastUpdate = DateTime.Now;
			SaveGlobalSettings();

			// Reload after the database file has been swapped on disk so cached repositories stop
			// pointing at the old data.
			_businessFacade.ReloadRepositories();

			string endText = Translation.TranslateString("lblUpdateEndeText");
			OnProgressChanged(endText, 100);
		}

		#endregion

		#region " Protected methods "

		/// <summary>
		/// Raises the <see cref="ProgressChanged"/> event.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="progress">The progress in percent.</param>
		protected virtual void OnProgressChanged(string text, double progress)
		{
			// The fractional percentage is truncated, e.g. 37.9 reports as 37.
			var args = new ProgressChangedEventArgs((int)progress, text);

			if (ProgressChanged != null)
			{
				ProgressChanged(this, args);
			}
		}

		#endregion

		#region " Private methods "

		/// <summary>
		/// Installs a single archive.
		/// </summary>
		/// <param name="filePath">File path of the archive that shall be installed.</param>
		/// <param name="updateVersion">Version number of the archive.</param>
		private void InstallSingleArchive(string filePath, Version updateVersion)
		{
			ZipFile zipFile = ZipFile.Read(filePath);

			// Each entry is installed right after extraction; InstallSingleFile deletes it
			// afterwards whether it succeeded or not.
			try
			{
				foreach (var item in zipFile)
				{
					// Fetched per entry but the same folder every time; it is both the extraction root
					// and the containment check base.
					string updatePath = Tools.GetUpdatePath();
					string itemPath = Path.Combine(updatePath, item.FileName);

					// Entries that would end up outside the update folder are not extracted.
					if (!IsInsideDirectory(updatePath, itemPath))
					{
						continue;
					}

					// Extract the file, and install it, because we can only handle single files by now.
					item.Extract(updatePath, ExtractExistingFileAction.OverwriteSilently);

					try
					{
						InstallSingleFile(itemPath, updateVersion);
					}
					catch (NotSupportedException)
					{
						// Some entries might be of an invalid type; the others are still installed.
					}
				}
			}
			finally
			{
				// Disposed before deletion because the archive stays open while being read;
				// deletion would fail otherwise.
				zipFile.Dispose();
				File.Delete(filePath);
			}
		}

		/// <summary>
		/// Determines whether a path lies inside the specified directory.
		/// </summary>
		/// <param name="directory">The base directory.</param>
		/// <param name="path">The path to check.</param>
		/// <returns><c>true</c> if the path lies inside the directory; otherwise <c>false</c>.</returns>
		private static bool IsInsideDirectory(string directory, string path)
		{
			string basePath = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string fullPath = Path.GetFullPath(path);

			// Case-insensitive to match Windows path semantics.
			return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Installs a single file.
		/// </summary>
		/// <param name="filePath">File path of the file that shall be installed.</param>
		/// <param name="updateVersion">Version number of the file.</param>
		/// <exception cref="NotSupportedException">Unsupported file type!</exception>
		private void InstallSingleFile(string filePath, Version updateVersion)
		{
			try
			{
				switch (Path.GetExtension(filePath))
				{
					// The version is only recorded after every record has been merged and the copy
					// swapped in.
					case ".sdod": // Repository Update

						UpdateRepositories(filePath, updateVersion);
						_globalSettings.DatabaseVersion = updateVersion;

						break;

					case ".pdf": // Documentation Update

						CopySingleFile(filePath, Tools.GetDocumentationPath());
						_globalSettings.DocumentVersion = updateVersion;

						break;

					// Saved immediately here, separately from the batch save in InstallAll.
					case ".xml": // Update Message

						CopySingleFile(filePath, Tools.GetNewsPath());
						string fileName = Path.GetFileName(filePath);
						_globalSettings.UpdateMessageFile = fileName;
						
						IGlobalSettingsRepository globalSettingsRepository = _businessFacade.GetRepository<IGlobalSettingsRepository>();
						globalSettingsRepository.SaveGlobalSettings(_globalSettings);

						break;

					// Files without extension are accepted only when the name contains "lp";
					// anything else falls through to the unsupported error.
					case "":

						if (Path.GetFileName(filePath).Contains("lp"))
						{
							CopySingleFile(filePath, Tools.GetConsumptionDataPath());
							break;
						}

						throw new NotSupportedException("Unsupported file type!");

					default:
						throw new NotSupportedException("Unsupported file type!");
				}

			}
			finally
			{
				// The source is always deleted, even when the type is unsupported or the install
				// threw; after a successful move the file is already gone and the call is a no-op.
				File.Delete(filePath);
			}
		}

		/// <summary>
		/// Copies a single file.
		/// </summary>
		/// <param name="sourceFilePath">Path of the source file.</param>
		/// <param name="targetDirectory">Path of the target directory.</param>
		private void CopySingleFile(string sourceFilePath, string targetDirectory)
		{
			// Existing files are replaced, since File.Move on .NET Framework fails if the target
			// exists.
			string targetFilePath = Path.Combine(targetDirectory, Path.GetFileName(sourceFilePath));

			if (File.Exists(targetFilePath))
			{
				File.Delete(targetFilePath);
			}

			File.Move(sourceFilePath, targetFilePath);
		}

		/// <summary>
		/// Updates the repositories.
		/// </summary>
		/// <param name="updatePath">The update path.</param>
		/// <param name="updateVersion">The update version.</param>
		/// <exception cref="InvalidOperationException">Das Update ist mit Ihrer aktuellen Programmversion nicht kompatibel!</exception>
		private void UpdateRepositories(string updatePath, Version updateVersion)
		{
			try
			{
				IRepositoryFactory updateRepositories = GetRepositories(updatePath);
				IList<object> allRecords = GetAllRecords(updateRepositories);
				IRepositoryFactory tempMainRepository = GetTemporaryMainRepository();

				// The version is read from the copy, which equals the live database at this point.
				Version currentDatabaseVersion = tempMainRepository.Get<IGlobalSettingsRepository>().LoadGlobalSettings().DatabaseVersion;

				// Only older updates are rejected; an equal version is re-applied.
				if (updateVersion < currentDatabaseVersion)
				{
					throw new InvalidOperationException("Das Update ist mit Ihrer aktuellen Programmversion nicht kompatibel!");
				}

				// Indicate repository update is going on.
				string statusText = Translation.TranslateFormatted("lblUpdateStatus3Text", _filesUpdated+1, _filesToUpdate);
				// Share of the overall bar already used by finished files. Example: 4 files, 1
				// done gives 25.
				double fileProgress = 100d / _filesToUpdate * _filesUpdated;

				long recordCount = allRecords.Count;
				long i = 0;

				foreach (IManagedEntity record in allRecords)
				{
					double progress = 100d / _filesToUpdate;
					// Each file spans 100 / files; records fill that span evenly. Example: 4
					// files, 1 done, 200 records, record 50 gives 25/200*50 + 25 = 31.25.
					progress = (progress / recordCount * ++i) + fileProgress;

					UpdateRepositoryRecord(tempMainRepository, record);
					OnProgressChanged(statusText, progress);
				}

				// The live database is only replaced after every record merged; any exception
				// leaves it untouched.
				ApplyTemporaryMainRepository();
			}
			finally
			{
				// Runs after a successful apply too, where the copy has already been moved away
				// and Exists returns false.
				DeleteTemporaryMainRepository();
			}
		}

		/// <summary>
		/// Gets the repositories.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <returns>The repository factory for the specified repository path.</returns>
		private IRepositoryFactory GetRepositories(string path)
		{
			IDataAccessFactory msAccess = new MSAccessFactory(path);
			RepositoryFactory mainFactory = new RepositoryFactory(_businessFacade.ManagedEntityFactory, msAccess);

			return mainFactory;
		}

		/// <summary>
		/// Gets the temporary main repository.
		/// </summary>
		/// <returns>The temporary repository factory for the specified repository.</returns>
		private IRepositoryFactory GetTemporaryMainRepository()
		{
			// A fresh unique name per call so parallel or leftover copies never collide.
			_tempRepositoryPath = Path.Combine(Tools.GetTemporaryPath(), String.Format("{0}.bak", Guid.NewGuid().ToString("N")));

			File.Copy(Tools.GetDatabasePath(), _tempRepositoryPath);
			File.SetAttributes(_tempRepositoryPath, FileAttributes.Hidden);

			return GetRepositories(_tempRepositoryPath);
		}

		/// <summary>
		/// Applies the temporary main repository.
		/// </summary>
		private void ApplyTemporaryMainRepository()
		{
			// Delete then move because File.Move cannot overwrite; between the two calls the
			// database file does not exist.
			File.Delete(Tools.GetDatabasePath());
			File.Move(_tempRepositoryPath, Tools.GetDatabasePath());
			// Clears the hidden flag inherited from the temporary copy.
			File.SetAttributes(Tools.GetDatabasePath(), FileAttributes.Normal);
		}

		/// <summary>
		/// Deletes the temporary main repository.
		/// </summary>
		private void DeleteTemporaryMainRepository()
		{
			if (File.Exists(_tempRepositoryPath))
			{
				File.Delete(_tempRepositoryPath);
			}
		}

		/// <summary>
		/// Gets all records.
		/// </summary>
		/// <param name="repository">The repository.</param>
		/// <returns>All records of the known repositories.</returns>
		private IList<object> GetAllRecords(IRepositoryFactory repository)
		{
			// Only tables present in the update source are read, so a partial update file is
			// allowed.
			List<object> allRecords = new List<object>();

			if (repository.Exists<ICountryRepository>())
			{
				allRecords.AddRange(repository.Get<ICountryRepository>().GetCountries());
			}
			if (repository.Exists<IInverterTypeRepository>())
			{
				allRecords.AddRange(repository.Get<IInverterTypeRepository>().GetInverterTypes());
			}
			if (repository.Exists<ILoadProfileRepository>())
			{
				allRecords.AddRange(repository.Get<ILoadProfileRepository>().GetLoadProfiles());
			}
			if (repository.Exists<ILocationRepository>())
			{
				allRecords.AddRange(repository.Get<ILocationRepository>().GetLocations());
			}
			if (repository.Exists<IModuleManufacturerRepository>())
			{
				allRecords.AddRange(repository.Get<IModuleManufacturerRepository>().GetModuleManufacturers());
			}
			if (repository.Exists<IModuleTypeRepository>())
			{
				allRecords.AddRange(repository.Get<IModuleTypeRepository>().GetModuleTypes());
			}
			if (repository.Exists<IPictureSetRepository>())
			{
				allRecords.AddRange(repository.Get<IPictureSetRepository>().GetAllPictureSets());
			}
			if (repository.Exists<IPowerGridRepository>())
			{
				allRecords.AddRange(repository.Get<IPowerGridRepository>().GetPowerGrids());
			}
			if (repository.Exists<IRegionRepository>())
			{
				allRecords.AddRange(repository.Get<IRegionRepository>().GetRegions());
			}

			return allRecords;
		}

		/// <summary>
		/// Updates the repository record.
		/// </summary>
		/// <param name="baseRepositories">The base repositories.</param>
		/// <param name="updatedRecordEntity">The updated record entity.</param>
		/// <exception cref="InvalidDataException">Unknown database object!</exception>
		private void UpdateRepositoryRecord(IRepositoryFactory baseRepositories, object updatedRecordEntity)
		{
			if (updatedRecordEntity is Country)
			{
				baseRepositories.Get<ICountryRepository>().UpdateCountry((Country)updatedRecordEntity);
				return;
			}

			if (updatedRecordEntity is InverterType)
			{
				baseRepositories.Get<IInverterTypeRepository>().UpdateInverter((InverterType)updatedRecordEntity);
				return;
			}

			if (updatedRecordEntity is LoadProfile)
			{
				baseRepositories.Get<ILoadProfileRepository>().UpdateLoadProfile((LoadProfile)updatedRecordEntity);
				return;
			}

			if (updatedRecordEntity is Location)
			{
				baseRepositories.Get<ILocationRepository>().UpdateLocation((Location)updatedRecordEntity);
				return;
			}

			if (updatedRecordEntity is ModuleManufacturer)
			{
				baseRepositories.Get<IModuleManufacturerRepository>().UpdateModuleManufacturer((ModuleManufacturer)updatedRecordEntity);
				return;
			}

			if (updatedRecordEntity is ModuleType)
			{
				baseRepositories.Get<IModuleTypeRepository>().UpdateModuleType((ModuleType)updatedRecordEntity);
				return;
			}
			
			if (updatedRecordEntity is PictureSet)
			{
				baseRepositories.Get<IPictureSetRepository>().UpdatePictureSet((PictureSet)updatedRecordEntity);
				return;
			}
			
			if (updatedRecordEntity is PowerGrid)
			{
				baseRepositories.Get<IPowerGridRepository>().UpdatePowerGrid((PowerGrid)updatedRecordEntity);
				return;
			}
			
			if (updatedRecordEntity is Region)
			{
				baseRepositories.Get<IRegionRepository>().UpdateRegion((Region)updatedRecordEntity);
				return;
			}

			// Reached only by a record type GetAllRecords never produces; aborts the whole
			// database update, leaving the live file as it was.
			throw new InvalidDataException("Unknown database object!");
		}

		/// <summary>
		/// Saves the global settings.
		/// </summary>
		private void SaveGlobalSettings()
		{
			IGlobalSettingsRepository settings = _businessFacade.GetRepository<IGlobalSettingsRepository>();
			settings.SaveGlobalSettings(_globalSettings);
		}

		#endregion
	}
}
