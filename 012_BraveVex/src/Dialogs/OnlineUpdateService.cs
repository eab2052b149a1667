/*
 * Runs an online update check on a background thread and reports the result on the dispatcher of
 * the thread that called Check, through the Completed event. Check captures that dispatcher and
 * starts CheckProcess, which builds a downloader, fetches the package list, and posts Completed
 * with the downloader on success or with no downloader on abort or error. Cancel aborts the worker
 * thread. The static helpers read the global settings on each call to build a VersionInfo, to
 * create a downloader that goes through a proxy when one is configured, and to show the news
 * message for the current language.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Linq;

using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.Update;

using TranslationManager = RENMENO.EvbeZa.Internationalization.TranslationManager;

namespace BraveVex.Dialogs
{
    /// <summary>
    /// Service class for managing the online update functionality.
    /// </summary>
    public class OnlineUpdateService
    {
        #region --- Events ---

        /// <summary>
        /// A null Downloader means the check was aborted or failed; otherwise it holds the
        /// downloader with its fetched package list.
        /// </summary>
        public class UpdateResultArgs : EventArgs
        {
            public UpdateDownloader Downloader { get; set; }
        }

        /// <summary>
        /// Raised on the dispatcher captured in Check, not on the worker thread, so handlers may
        /// update UI-bound state.
        /// </summary>
        public event EventHandler<UpdateResultArgs> Completed;

        #endregion

        #region --- Fields ---

        private Dispatcher dispatcher;
        private Thread thread;

        #endregion

        #region --- Properties ---

        /// <summary>
        /// Gets a value indicating whether this instance is busy.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is busy; otherwise, <c>false</c>.
        /// </value>
        public bool IsBusy
        {
            // False before the first Check and right after Cancel, which clears the thread
            // reference.
            get { return thread != null && thread.IsAlive; }
        }

        #endregion

        #region --- Methods ---

        /// <summary>
        /// Checks packages for updates.
        /// </summary>
        public void Check()
        {
            // Captured on the calling thread; read inside CheckProcess, CurrentDispatcher would
            // give the worker's own dispatcher, which runs no message loop, so the posted
            // callbacks would never run.
            dispatcher = Dispatcher.CurrentDispatcher;

            thread = new Thread(CheckProcess);
            // A background thread does not keep the process alive if the application exits during
            // a check.
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Cancels the search.
        /// </summary>
        public void Cancel()
        {
            if (IsBusy)
            {
                // The abort raises ThreadAbortException inside CheckProcess, whose handler still
                // posts Completed without a downloader.
                thread.Abort();
                thread = null;
            }
        }

        private void CheckProcess()
        {
            try
            {
                UpdateDownloader updateDownloader = CreateDownloader();
                updateDownloader.GetPackages();

                // This is an equality test, not a flag test: the download happens only when the
                // update message is the only package type, e.g. UpdateMessage | DatabaseUpdate
                // does not match.
                if (updateDownloader.PackageTypes == UpdateType.UpdateMessage)
                {
                    // Documents found, instantly download
                    updateDownloader.DownloadAll(UpdateType.UpdateMessage);
                    dispatcher.BeginInvoke((Action) (() => ShowUpdateMessages()));
                }

                // Posted after the message callback on the same dispatcher, so Completed is
                // handled after ShowUpdateMessages has been queued.
                dispatcher.BeginInvoke((Action)(() =>
                {
                    if (Completed != null) Completed(this, new UpdateResultArgs { Downloader = updateDownloader });
                }));
            }
            catch (ThreadAbortException)
            {
                // The abort is still reported, so the dialog can reset its UI; any other error
                // is reported the same way.
                dispatcher.BeginInvoke((Action)(() =>
                {
                    if (Completed != null) Completed(this, new UpdateResultArgs());
                }));
            }
            catch (Exception)
            {
                // prevents the thread from throwing a not caught exception
                dispatcher.BeginInvoke((Action)(() =>
                {
                    if (Completed != null) Completed(this, new UpdateResultArgs());
                }));
            }
        }
        #endregion

        #region --- Static methods ---

        /// <summary>
        /// Gets the version info.
        /// </summary>
        /// <returns><see cref="VersionInfo"/></returns>
        public static VersionInfo GetVersionInfo()
        {
            GlobalSettingsPresentationAdapter globalSetting = App.BusinessAccess.GlobalSettingsFacade.GetGlobalSetting();

            return new VersionInfo(
                Tools.GetProgramVersion(),
                globalSetting.DatabaseVersion,
                globalSetting.DocumentVersion,
                globalSetting.ConsumptionDataVersion,
                globalSetting.WeatherDataVersion);
        }

        /// <summary>
        /// Creates a proxy-aware <see cref="UpdateDownloader"/>.
        /// </summary>
        /// <returns><see cref="UpdateDownloader"/></returns>
        public static UpdateDownloader CreateDownloader()
        {
            GlobalSettingsPresentationAdapter globalSetting = App.BusinessAccess.GlobalSettingsFacade.GetGlobalSetting();

            // With a proxy, the downloader is built with UpdateType.FullUpdate and the proxy;
            // without one, only the version info is passed.
            if (globalSetting.IsProxyServerActive)
            {
                WebProxy webProxy = new WebProxy(globalSetting.ProxyServerAddress, globalSetting.ProxyServerPort);

                if (globalSetting.IsProxyServerAuthenticationActive)
                {
                    webProxy.Credentials = new NetworkCredential(globalSetting.ProxyServerUsername, globalSetting.ProxyServerPassword);
                }
                else
                {
                    // Without proxy authentication, the process's default credentials are handed
                    // to the proxy.
                    webProxy.Credentials = CredentialCache.DefaultCredentials;
                }

                return new UpdateDownloader(UpdateType.FullUpdate, GetVersionInfo(), webProxy);
            }

            return new UpdateDownloader(GetVersionInfo());
        }

        /// <summary>
        /// Shows the update messages.
        /// </summary>
        public static void ShowUpdateMessages()
        {
            GlobalSettingsPresentationAdapter globalSetting = App.BusinessAccess.GlobalSettingsFacade.GetGlobalSetting();
            UserSettingsPresentationAdapter userSetting = App.BusinessAccess.UserSettingsFacade.GetUserSetting();
            Version currentVersion = GetVersionInfo().SoftwareVersion;

            // The news is skipped when the user chose to skip messages for this program version or
            // a later one.
            if (userSetting.SkipMessageVersion >= currentVersion) return;

            try
            {
                string message = string.Empty;
                string fileName = globalSetting.UpdateMessageFile;
                string sunnyNewsDirectory = Tools.GetNewsPath();
                string filePath = Path.Combine(sunnyNewsDirectory, fileName);

                // DTDs are ignored and no resolver is set, so external references in the news file
                // are never fetched.
                XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                XDocument doc;
                using (XmlReader reader = XmlReader.Create(filePath, readerSettings))
                {
                    doc = XDocument.Load(reader, LoadOptions.PreserveWhitespace);
                }
                var culture = TranslationManager.Instance.CurrentLanguage;

                // The root must be SunnyNews, and the last child whose Language matches wins. With
                // culture "de" and children en then de, the de text is used. With no match, the
                // dialog still opens with an empty message.
                foreach (var element in doc.Element("SunnyNews").Elements())
                {
                    var xAttribute = element.Attribute("Language");

                    // This throw, a missing file or a missing root all end in the empty catch
                    // below, so no dialog is shown and no error is reported.
                    if (xAttribute == null)
                        throw new Exception("Error in document \"SunnyNews.xml\": each \"Message\" element has to have a \"Language\" attribute!");


                    if (xAttribute.Value == culture.TwoLetterISOLanguageName)
                    {
                        message = element.Value;
                    }
                }

                NewsMessagesDialog dialog = new NewsMessagesDialog(message);
                dialog.RunOnce();
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
