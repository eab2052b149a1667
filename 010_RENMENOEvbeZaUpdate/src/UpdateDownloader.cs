/*
 * Downloads application updates: it finds update packages, keeps only the wanted update types,
 * saves each package to the update folder and reports progress through ProgressChanged. The
 * constructor creates one PortalUpdateSource for each designated update type, using VersionInfo
 * and the proxy. GetPackages asks every source for packages newer than the installed version and
 * adds them to a shared list. DownloadAll works through that list as a queue. Each package is
 * removed from the list once it is saved or found already on disk. The two byte counters carry
 * progress across all packages in one run.
 */
namespace RENMENO.EvbeZa.Update
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using RENMENO.EvbeZa.Common;
    using RENMENO.EvbeZa.Domain.Utilities;
    using RENMENO.EvbeZa.Internationalization;
    using RENMENO.EvbeZa.Update.Implementation;

    public class UpdateDownloader
    {
        #region Fields (5) 

        /// <summary>
        /// Filled once at construction, so a later DownloadAll(types) filters packages but never
        /// adds sources.
        /// </summary>
        private IList<IUpdateSource> _sources;
        /// <summary>
        /// Pending packages; DownloadAll and DownloadFile take items off this list as they finish
        /// them.
        /// </summary>
        private List<IUpdatePackage> _packages;
        private UpdateType _designatedTypes;
        private WebProxy _proxy;
        /// <summary>
        /// Total size of the packages kept by PrepareDownload; it is the base for the progress
        /// percentage.
        /// </summary>
        private long _bytesToDownload;
        private long _bytesDownloaded;

        #endregion Fields 

        #region Constructors (2) 

        /// <summary>
        /// Uses no proxy, so each source gets a null proxy.
        /// </summary>
        public UpdateDownloader(VersionInfo currentVersion)
            : this(UpdateType.FullUpdate, currentVersion)
        {

        }

        public UpdateDownloader(UpdateType updateType, VersionInfo currentVersion)
        {
            this._sources = new List<IUpdateSource>();
            this.Translation = TranslationManager.Instance;
            this._packages = new List<IUpdatePackage>();
            this.VersionInfo = currentVersion;
            this._designatedTypes = updateType;
            // Must stay last, because it reads VersionInfo and _designatedTypes, which are set
            // just above.
            this.InitializeUpdateSources();
        }

        public UpdateDownloader(UpdateType updateType, VersionInfo currentVersion, WebProxy proxy)
        {
            this._sources = new List<IUpdateSource>();
            this.Translation = TranslationManager.Instance;
            this._packages = new List<IUpdatePackage>();
            this.VersionInfo = currentVersion;
            this._designatedTypes = updateType;
            // Set before InitializeUpdateSources so every source it creates gets this proxy.
            this._proxy = proxy;
            this.InitializeUpdateSources();
        }

        #endregion Constructors 

        #region Properties (4) 

        public VersionInfo VersionInfo { private get; set; }

        protected ITranslationManager Translation { get; private set; }

        public bool HasPackages
        {
            get { return !(this._packages.Count == 0); }
        }

        public UpdateType PackageTypes
        {
            get
            {
                // Empty list yields NoUpdate; packages of two types yield both flags combined.
                UpdateType result = UpdateType.NoUpdate;
                foreach (IUpdatePackage package in this._packages)
                {
                    result |= package.Type;
                }
                return result;
            }
        }

        #endregion Properties 

        #region Events (1) 

        public event ProgressChangedEventHandler ProgressChanged;

        #endregion Events 

        #region Methods (7) 

        // Public Methods (3) 

        public void GetPackages()
        {
            // The package list is not cleared, so calling again appends the same packages a second
            // time.
            this._bytesToDownload = 0;
            this._bytesDownloaded = 0;
            this.OnProgressChanged(this.Translation.TranslateString("lblUpdateSucheText"), 0);

            foreach (IUpdateSource source in this._sources)
            {
                Version versionInstalled = this.VersionInfo[source.Type];
                IList<IUpdatePackage> packages = source.GetUpdatePackages(versionInstalled);
                // Each source is notified after it has been queried, even when it returned no
                // packages.
                source.Notify(versionInstalled, UpdateEvents.AvalChkIstl);
                if (packages.Count > 0)
                {
                    foreach (IUpdatePackage package in packages)
                    {
                        this._packages.Add(package);
                    }
                }
            }

            // Reports the "no updates" text only when no source returned anything.
            if (this._packages.Count == 0)
            {
                this.OnProgressChanged(this.Translation.TranslateString("lblUpdateKeineText"), 0);
            }
        }

        public IList<UpdateFileInformation> DownloadAll(UpdateType types)
        {
            // Changes only the filter used by PrepareDownload; the sources created at construction
            // stay as they were.
            this._designatedTypes = types;
            return this.DownloadAll();
        }

        public IList<UpdateFileInformation> DownloadAll()
        {
            // Queries the sources only when nothing is pending, so packages from an earlier
            // GetPackages are reused.
            if (!this.HasPackages)
                this.GetPackages();

            // Removes packages of undesignated types and totals the sizes of the rest.
            this.PrepareDownload();

            List<UpdateFileInformation> results = new List<UpdateFileInformation>();
            // Each pass removes the head package, here or inside DownloadFile, and a failed
            // download throws, so the loop cannot repeat forever.
            while (this._packages.Count > 0)
            {
                IUpdatePackage package = this._packages[0];
                string path = GetPackagePath(Tools.GetUpdatePath(), package.Name);
                FileInfo filePackage = new FileInfo(path);
                // A file already on disk with exactly the declared size is reused without
                // downloading, including a file left by an earlier run.
                if (!filePackage.Exists || filePackage.Length != package.Size)
                {
                    this.DownloadFile(package, path);
                }
                else
                {
                    this._packages.RemoveAt(0);
                }
                // Added for both downloaded and reused files.
                UpdateFileInformation result = new UpdateFileInformation()
                {
                    Name = package.Name,
                    Version = package.Version,
                    Path = path
                };
                results.Add(result);
            }
            return results;
        }

        // Private Methods (4) 

        private static string GetPackagePath(string updatePath, string packageName)
        {
            // The caller gets this combined path, not the normalized full path built below.
            string path = System.IO.Path.Combine(updatePath, packageName);
            // An empty update path falls back to the current directory.
            string basePath = System.IO.Path.GetFullPath(string.IsNullOrEmpty(updatePath) ? "." : updatePath);
            string prefix = basePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())
                                ? basePath
                                : basePath + System.IO.Path.DirectorySeparatorChar;
            string fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(basePath, packageName));
            if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException("Invalid update package file name: " + packageName);
            return path;
        }

        private void InitializeUpdateSources()
        {
            // Skips NoUpdate and FullUpdate, so sources are created only for individual update
            // types.
            var types = Enum.GetValues(typeof(UpdateType)).Cast<UpdateType>()
                            .Where(x => x != UpdateType.NoUpdate && x != UpdateType.FullUpdate);

            foreach (UpdateType type in types)
            {
                if (this._designatedTypes.Contains(type))
                {
                    this._sources.Add(new PortalUpdateSource(type, this.VersionInfo[type], this._proxy));
                }
            }
        }

        private void PrepareDownload()
        {
            // i advances only when a package is kept, because RemoveAt shifts the next item into
            // slot i.
            int i = 0;
            this._bytesToDownload = 0;
            while (i < this._packages.Count)
            {
                UpdateType type = this._packages[i].Type;
                if (this._designatedTypes.Contains(type))
                {
                    this._bytesToDownload += this._packages[i++].Size;
                }
                else
                {
                    this._packages.RemoveAt(i);
                }
            }
        }


        private string DownloadFile(IUpdatePackage package, string path)
        {
            long totalBytes = package.Size;
            Stream webStream = package.Stream;
            // First throws if no source was created for this package's type.
            IUpdateSource source = this._sources.Where(source1 => source1.Type == package.Type).First();

            source.Notify(package.Version, Environment.OSVersion.ToString());
            source.Notify(package.Version, UpdateEvents.UpdDwldStr);

            // FileMode.Create truncates any partial file of the same name.
            Stream targetStream = new FileStream(path, FileMode.Create);
            byte[] buffer = new byte[1000000];
            try
            {
                // Despite its name, this counts the bytes written for this package.
                int bytesLeft = 0;
                while (bytesLeft < totalBytes)
                {
                    int bytesRead = webStream.Read(buffer, 0, buffer.Length);
                    if (bytesRead > 0)
                    {
                        targetStream.Write(buffer, 0, bytesRead);
                        bytesLeft += bytesRead;
                        this._bytesDownloaded += bytesRead;

                        string text = this.Translation.TranslateFormatted("lblUpdateStatusText",
                                                                           package.Name);
                        // With 4,000,000 bytes to download and 1,000,000 done, progress is 25.
                        double progress = ((100.0/this._bytesToDownload)*this._bytesDownloaded);
                        this.OnProgressChanged(text, progress);
                    }
                    else
                    {
                        // A stream that ends early becomes an error, so the loop cannot stall on
                        // zero-byte reads.
                        throw new EndOfStreamException("Package stream ended before the declared size was reached.");
                    }
                }
                // Removed only after every byte is written; DownloadAll depends on this to move to
                // the next package.
                this._packages.Remove(package);
                source.Notify(package.Version, UpdateEvents.UpdDwldOk);
            }
            catch (Exception ex)
            {
                var message = ex is ThreadAbortException ? "User Abort" : ex.Message;
                // Caps the reported message at 400 characters.
                var x = (message.Length > 400 ? message.Substring(0, 400) : message);
                var os64bit = Environment.OSVersion + (Environment.Is64BitOperatingSystem ? " (64bit)" : " (32bit)");
                // Sends the OS version and bitness with the error so the source can log them.
                source.Notify(package.Version, "Error: " + os64bit + " - " + x);

                source.Notify(package.Version, UpdateEvents.DownloadNok);
                throw ex;
            }
            finally
            {
                // Runs on success and on failure; after a failure the short file stays on disk,
                // and a later run downloads it again because its size does not match.
                targetStream.Close();
            }
            return path;
        }

        #endregion Methods 

        /// <summary>
        /// Raises the <see cref="E:ProgressChanged"/> event.
        /// </summary>
        /// <param name="text">The status text passed as user state.</param>
        /// <param name="progress">The progress in percent.</param>
        protected virtual void OnProgressChanged (string text, double progress)
        {
            // The cast truncates, so 99.9 is reported as 99.
            var e = new ProgressChangedEventArgs((int)progress, text);
            if ( this.ProgressChanged != null )
                this.ProgressChanged(this, e);
        }
    }
}
