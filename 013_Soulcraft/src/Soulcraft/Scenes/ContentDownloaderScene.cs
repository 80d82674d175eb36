/*
 * Installs downloadable content through a state machine that Update polls every frame: check disk
 * space, check connectivity, download and extract the main archive, download and extract a hotfix
 * archive, then ask the user to restart. Downloads and extraction run outside Update, and their
 * callbacks only set state or update the loading bar, so the next Update acts on the new state.
 * Version marker files under Content record which archives have been installed, and
 * ContentAvailable and HotfixContentAvailable expose them statically. A wifi lock is held from
 * Open until Close, and Close ends the app once the lock is released.
 */
namespace Soulcraft.Scenes
{
    using System;
    using System.IO;
    using System.Threading;
    using Android.Net.Wifi;
    using Android.OS;
    using Delta.Platforms.MonoDroid;
    using Delta.Scenes;
    using Delta.Utilities.Compression;
    using Delta.Utilities.Helpers;
    using OpenTK.Graphics.ES20;
    using Soulcraft.ContentDownloader;
    using Soulcraft.Helpers;
    using Soulcraft.UI.Widgets;

    #region Using Directives

    #endregion

    public class ContentDownloaderScene : SoulcraftScene
    {
        #region Constants and Fields

        /// <summary>
        /// The main archive is kept in the base directory, outside Content, so deleting Content
        /// before extraction leaves it in place; its current size is also subtracted from the space
        /// check.
        /// </summary>
        private static readonly string TempFileName = DirectoryHelper.GetBaseDirectory() + "/soulcraftcontent.zip";
        /// <summary>
        /// Written with the exact text that ContentAvailable compares against, and only after
        /// extraction has finished.
        /// </summary>
        private static readonly string ContentVersionFile = DirectoryHelper.GetBaseDirectory() +
                                                            "/Content/contentversion.xml";

        private static readonly string HotfixTempFileName = DirectoryHelper.GetBaseDirectory() +
                                                            "/hotfixcontent.zip";
        /// <summary>
        /// The hotfix marker also sits inside the Content folder.
        /// </summary>
        private static readonly string HotfixContentVersionFile = DirectoryHelper.GetBaseDirectory() +
                                                                  "/Content/hotfixversion.xml";

        /// <summary>
        /// Written by Update, by message-box callbacks and by download and extraction callbacks;
        /// the Downloading and Extracting values have no branch in Update and only wait for a
        /// callback to move them on.
        /// </summary>
        private DownloaderState state;
        private LoadingWidget loadingBar;
        private Downloader downloader;
        private WifiManager.WifiLock wifiLock;

        #endregion

        /// <summary>
        /// Idle is the end state, and Update does nothing further from it.
        /// </summary>
        private enum DownloaderState : int
        {
            Idle = 0,
            CheckOnline = 1,
            CheckDiskSpace = 2,

            ContentDownloading = 3,
            ContentDownloadFinished = 4,
            ContentExtracting = 5,
            ContentExtractFinished = 6,

            HotfixContentDownloading = 7,
            HotfixContentDownloadFinished = 8,
            HotfixContentExtracting = 9,
            HotfixContentExtractFinished = 10,

            ShowSuccessMessage = 11,
        }

        #region Constructors and Destructors

        /// <summary>
        /// Starts at CheckDiskSpace so the first Update runs the space check; the inherited status
        /// widget is removed and its reference set to null.
        /// </summary>
        public ContentDownloaderScene()
			: base(Scenes.ContentDownloaderScene)
        {
            this.Load("DownloadScene");

            this.loadingBar = this.GetChild("LoadingWidget") as LoadingWidget;
			this.loadingBar.FontSize = 12;

            this.TitleI18nIdentifier = "Downloading Content";
            this.Remove(this.statusWidget);
            this.statusWidget = null;

            this.state = DownloaderState.CheckDiskSpace;
        }

        #endregion

        #region Methods

        /// <summary>
        /// True only when the marker text matches exactly, so a trailing newline reads as not
        /// installed; a missing or unreadable file also gives false.
        /// </summary>
        public static bool ContentAvailable()
        {
            try
            {
                var content = File.ReadAllText(ContentVersionFile);
                return content == "14";
            }
            catch (Exception)
            {}

            return false;
        }

        /// <summary>
        /// Same exact-match rule as ContentAvailable, applied to the hotfix marker.
        /// </summary>
        public static bool HotfixContentAvailable()
        {
            try
            {
                var content = File.ReadAllText(HotfixContentVersionFile);
                return content == "2";
            }
            catch (Exception)
            {}

            return false;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The lock is created only when the wifi system service is available, and acquired only if
        /// it was created.
        /// </summary>
        public override void Open()
        {
            base.Open();

            this.loadingBar.Reset();

            // Keep the wifi connection alive while downloading
			WifiManager wifi = (WifiManager)MonoDroidActivity.CurrentContext.GetSystemService(Android.Content.Context.WifiService);
            if (wifi != null)
            {
                this.wifiLock = wifi.CreateWifiLock("DownloaderWifiLock");
            }

            if (this.wifiLock != null)
            {
                this.wifiLock.Acquire();
            }

            MasterScene.ShowAd(MasterScene.AdGravity.Bottom, MasterScene.AdGravity.Left);
        }

        public override void Close()
        {
            // Released only if Open created it.
            if (this.wifiLock != null)
            {
                this.wifiLock.Release();
            }

            base.Close();

            // The success message tells the user to start the app again after this.
            Log.Info("The application is exiting now. Please Restart.");

            // This will crash the app
            string s = null;
            s.ToString();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Padding both strings with spaces makes only whole extension names match; "GL_X" does not
        /// match inside "GL_X_2".
        /// </summary>
        private bool IsExtensionSupported(String extension)
        {
            String extensions = " " + GL.GetString(All.Extensions) + " ";
            extension = " " + extension + " ";
            return extensions.Contains(extension);
        }

        protected override void Update()
        {
            base.Update();

            // Check for disk space before downloading starts
            if (this.state == DownloaderState.CheckDiskSpace)
            {
                // 500 MB is 524,288,000 bytes; subtracting the partial archive's size means 200 MB
                // already on disk leaves 300 MB to find.
                long bytesToDownload = 524288000; // 500 MB
                bytesToDownload -= FileHelper.GetFileSize(TempFileName);

                long bytesAvailable = 0;
				StatFs sfs = new StatFs(DirectoryHelper.GetBaseDirectory());
                // Casting to long before multiplying avoids int overflow; 2,000,000 blocks of 4096
                // bytes is beyond the int range.
                bytesAvailable = ((long)sfs.AvailableBlocks * (long)sfs.BlockSize);

                if (bytesAvailable < bytesToDownload)
                {
                    // The shortfall is shown in whole MB with integer division; needing 300 MB
                    // with 120 MB free reports 180.
                    MessageBox.Show(
                        "ERROR", 
                        "You need to free at least " + (bytesToDownload - bytesAvailable) / 1024 / 1024 +
                        " MB additionally on your SD-Card before downloading. (500 MB required)",
                        MessageButton.RetryCancel, 
                        (result) =>
                        {
                            if (result == MessageResult.Retry)
                            {
                                this.state = DownloaderState.CheckDiskSpace;
                            }
                            else
                            {
                                this.Close();
                            }
                        });
                }
                else
                {
                    // The checks are separate ifs, so the online check runs in the same Update.
                    this.state = DownloaderState.CheckOnline;
                }
            }

            // Check for online
            if (this.state == DownloaderState.CheckOnline)
            {
                // Retry sets the state back to CheckOnline so the check runs again; Cancel closes
                // the scene, which ends the app.
                if (!NetworkHelper.IsOnline())
                {
                    MessageBox.Show(
                        "WARNING", 
                        "It seems you are not connected to the internet. Please enable Wifi/WiMAX/3G to proceed.\n Retry?",
                        MessageButton.RetryCancel, 
                        (result) =>
                        {
                            if (result == MessageResult.Retry)
                            {
                                this.state = DownloaderState.CheckOnline;
                            }
                            else 
                            {
                                this.Close();
                            }
                        });
                }
                else if (!NetworkHelper.IsOnlineFastConnection())
                {
                    // On a slow connection the user must confirm; Yes starts the download exactly
                    // as the fast path does.
                    MessageBox.Show(
                        "WARNING",
                        "It seems you are not connected via WiFi/WiMAX. Continue to download around 100 MB?",
                        MessageButton.YesNo,
                        (result) =>
                        {
                            if (result == MessageResult.Yes)
                            {
                                this.StartDownload(ContentAvailable()); 
                            }
                            else 
                            {
                                this.Close();
                            }                                
                        });
                }
                else
                {
					// When the main content is already installed this goes straight to the hotfix
					// download.
					this.StartDownload(ContentDownloaderScene.ContentAvailable());
                }
            }

            // Content download finished ->  start extracting
            if (this.state == DownloaderState.ContentDownloadFinished)
            {
                // Delete content folder (not hotfix please)
                string contentFolder = DirectoryHelper.GetBaseDirectory() + "/Content";
                // The existing Content folder is cleared before the new archive is extracted into
                // the base directory.
                DirectoryHelper.Delete(contentFolder);

                // Extraction runs on a new thread; its callbacks change the bar and the state from
                // that thread, and Update picks the change up on a later frame.
                ThreadStart threadStart = () => Zip.ExtractAll(
                    TempFileName,
                    DirectoryHelper.GetBaseDirectory(),
                    this.ExtractProgress,
                    this.ExtractFinish,
                    this.ExtractFailed);
                Thread thread = new Thread(threadStart);
                thread.Start();
                this.state = DownloaderState.ContentExtracting;
            }

            // Content extracting finished -> check for download
            if (this.state == DownloaderState.ContentExtractFinished)
            {
				// The marker is written only after a completed extraction, then the archive is
				// deleted.
				File.WriteAllText(ContentVersionFile, "14");
                FileHelper.SafeDelete(TempFileName);
				// An installed hotfix skips straight to the success message; otherwise the hotfix
				// download starts.
				if (ContentDownloaderScene.HotfixContentAvailable())
                {
                    this.state = DownloaderState.ShowSuccessMessage;
                }
                else
                {
					this.StartDownload(true);
                }
            }

            // Hotfix download finished ->  start extracting
			if (this.state == DownloaderState.HotfixContentDownloadFinished)
            {
                // The hotfix is extracted into the base directory without clearing Content first,
                // so it is laid over the main content.
                ThreadStart threadStart = () => Zip.ExtractAll(
					ContentDownloaderScene.HotfixTempFileName,
                    DirectoryHelper.GetBaseDirectory(),
                    this.HotfixExtractProgress,
                    this.HotfixExtractFinish,
                    this.HotfixExtractFailed);
                Thread thread = new Thread(threadStart);
                thread.Start();
                this.state = DownloaderState.HotfixContentExtracting;
            }

            // Hotfix extracting finished
            if (this.state == DownloaderState.HotfixContentExtractFinished)
            {
				File.WriteAllText(HotfixContentVersionFile, "2");
                FileHelper.SafeDelete(HotfixTempFileName);
                this.state = DownloaderState.ShowSuccessMessage;
            }            

            if (this.state == DownloaderState.ShowSuccessMessage)
            {
                // The state moves to Idle right after, so the message is shown once; OK closes the
                // app.
                MessageBox.Show(
                    string.Empty, 
                    "Download has finished successfully. Press OK to close app and then start Soulcraft again.",
                    MessageButton.OK, 
                    (a) => this.Close());

                this.state = DownloaderState.Idle;
            }
        }

        private void StartDownload(bool hotfix)
        {
            // The state is set before the download begins so that no Update branch fires while the
            // download is running.
            this.state = hotfix ? DownloaderState.HotfixContentDownloading : DownloaderState.ContentDownloading;

            // The starting "PC" is always replaced: PVR when the PVRTC extension is present,
            // otherwise ETC.
            string suffix = "PC";
            // Detect texture compression support and decide which archive to download:
            // PowerVR textures if PVRTC is supported, otherwise ETC textures.
            if(IsExtensionSupported("GL_IMG_texture_compression_pvrtc"))
                suffix = "PVR";
            else
                suffix = "ETC";
            
            Android.Util.Log.Info("ContentDownloader", "Downloading Content: " + suffix);
            
            string versionFolder = "";
            // The hotfix folder text is joined directly onto the suffix with no separator, so the
            // two archive names differ only by that prefix.
            if (hotfix)
            {
				versionFolder = "version2/Hotfix";
            }

            string tempFilename = hotfix ? HotfixTempFileName : TempFileName;
			this.downloader = new Downloader("http://cdn.example/version14/" + versionFolder + suffix + "Content.zip", tempFilename);

            // The callback set matches the archive, so a failure retries the same archive and a
            // finish moves to the matching state.
            if (!hotfix)
            {
                this.downloader.OnDownloadFailed = this.DownloadFailed;
                this.downloader.OnDownloadProgress = this.DownloadProgress;
				this.downloader.OnDownloadFinished = this.DownloadFinished;
            }
            else
            {
                this.downloader.OnDownloadFailed = this.HotfixDownloadFailed;
                this.downloader.OnDownloadProgress = this.HotfixDownloadProgress;
                this.downloader.OnDownloadFinished = this.HotfixDownloadFinished;
            }

            this.downloader.Download();
        }

        /// <summary>
        /// Retry builds a new Downloader for the main archive; Cancel ends the app through Close.
        /// </summary>
        private void DownloadFailed(string reason)
        {
            MessageBox.Show("ERROR", reason + "\n Retry?", MessageButton.RetryCancel, (result) =>
            {
                if (result == MessageResult.Retry)
                {
					this.StartDownload(false);
                }
                else
                {
                    this.Close();
                }
            });
        }

        private void HotfixDownloadFailed(string reason)
        {
            MessageBox.Show("ERROR", reason + "\n Retry?", MessageButton.RetryCancel, (result) =>
            {
                if (result == MessageResult.Retry)
                {
                    this.StartDownload(true);
                }
                else
                {
                    this.Close();
                }
            });
        }

        /// <summary>
        /// Float division: 512,000 of 1,024,000 bytes gives 0.5 and "500 KB / 1,000 KB", with
        /// culture-dependent separators; a total of 0 gives NaN or infinity.
        /// </summary>
        private void DownloadProgress(long bytesDownloaded, long bytesTotal)
        {
            float progress = (float)bytesDownloaded / (float)bytesTotal;
            this.loadingBar.Progress = progress;

            long kiloBytesTotal = bytesTotal / 1024;
            long kiloBytesDownloaded = bytesDownloaded / 1024;
            this.loadingBar.Text = "Downloading: " + kiloBytesDownloaded.ToString("N0") + " KB / " + kiloBytesTotal.ToString("N0") + " KB";
        }

        private void HotfixDownloadProgress(long bytesDownloaded, long bytesTotal)
        {
            float progress = (float)bytesDownloaded / (float)bytesTotal;
            this.loadingBar.Progress = progress;

            long kiloBytesTotal = bytesTotal / 1024;
            long kiloBytesDownloaded = bytesDownloaded / 1024;
            this.loadingBar.Text = "Downloading Hotfix: " + kiloBytesDownloaded.ToString("N0") + " KB / " + kiloBytesTotal.ToString("N0") + " KB";
        }

        /// <summary>
        /// Only changes the state; Update begins extraction on its next pass.
        /// </summary>
        private void DownloadFinished()
        {
            this.state = DownloaderState.ContentDownloadFinished;
        }

        private void HotfixDownloadFinished()
        {
            this.state = DownloaderState.HotfixContentDownloadFinished;
        }

        /// <summary>
        /// Progress is counted in files rather than bytes, for example 30 of 120 files gives 0.25.
        /// </summary>
        private void ExtractProgress(long filesExtracted, long filesTotal)
        {
            float progress = (float)filesExtracted / (float)filesTotal;
            this.loadingBar.Progress = progress;
            this.loadingBar.Text = "Extracting: " + filesExtracted + " / " + filesTotal;
        }

        private void HotfixExtractProgress(long filesExtracted, long filesTotal)
        {
            float progress = (float)filesExtracted / (float)filesTotal;
            this.loadingBar.Progress = progress;
            this.loadingBar.Text = "Extracting Hotfix: " + filesExtracted + " / " + filesTotal;
        }

        private void ExtractFinish()
        {
            this.state = DownloaderState.ContentExtractFinished;
        }

        private void HotfixExtractFinish()
        {
            this.state = DownloaderState.HotfixContentExtractFinished;
        }

        /// <summary>
        /// Yes deletes the main archive and downloads it again from the start; No closes the app.
        /// </summary>
        private void ExtractFailed(string reason)
        {
            MessageBox.Show(
                string.Empty, 
                reason + "\n Download again?", 
                MessageButton.YesNo, 
                (result) =>
                {
                    if (result == MessageResult.Yes)
                    {
                        FileHelper.SafeDelete(TempFileName);
                        this.StartDownload(false);
                    }
                    else 
                    {
                        this.Close();
                    }                    
                });
        }

        /// <summary>
        /// Same as ExtractFailed, but for the hotfix archive and hotfix download.
        /// </summary>
        private void HotfixExtractFailed(string reason)
        {
            MessageBox.Show(
                string.Empty, 
                reason + "\n Download again?", 
                MessageButton.YesNo, 
                (result) =>
                {
                    if (result == MessageResult.Yes)
                    {
                        FileHelper.SafeDelete(HotfixTempFileName);
                        this.StartDownload(true);
                    }
                    else
                    {
                        this.Close();
                    }
                });
        }

        #endregion
    }
}
