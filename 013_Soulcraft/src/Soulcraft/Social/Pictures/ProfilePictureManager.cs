/*
 * Keeps a disk cache of profile pictures under the base data directory, with one folder per
 * picture type. Per-type in-memory sets record which keys are available. Callers poll
 * ProfilePictureAvailable: a first call either finds the file on disk and records it, or queues a
 * download. A single background thread takes the queued items, fetches them and adds the key once
 * the file is written. Keys that fail go into a second set and are not fetched again. The
 * available set is locked because both callers and the worker touch it.
 */
using System;
using System.Threading;
using System.IO;
using System.Net.Http;
using System.Collections.Generic;
using System.Collections.Concurrent;

using Delta;
using Delta.Utilities.Helpers;

using Soulcraft.Helpers;
using Soulcraft.Social.Pictures.FacebookJson;

namespace Soulcraft.Social.Pictures
{
    public class ProfilePictureManager
    {
        #region Fields

        /// <summary>
        /// Root of the cache: the base data directory plus ProfilePictures.
        /// </summary>
        private string pictureDirectory;
        /// <summary>
        /// Both arrays are indexed by (int)PictureType; slot 0 stays null, so a caller must rule
        /// out PictureType.Invalid before indexing.
        /// </summary>
        private HashSet<string>[] pictureDataMap;
        /// <summary>
        /// Keys whose download failed; only the download thread reads or writes it.
        /// </summary>
        private HashSet<string>[] failedDataMap;

        /// <summary>
        /// FIFO queue of pending downloads; callers add to it and the single worker takes from it.
        /// </summary>
        BlockingCollection<ProfilePictureData> downloadQueue;

        #endregion

        #region Constructors

        public ProfilePictureManager()
        {
            pictureDirectory = Path.Combine(DirectoryHelper.GetBaseDataDirectory(), "ProfilePictures");
            if (!DirectoryHelper.Exists(pictureDirectory))
            {
                DirectoryHelper.CreateDirectory(pictureDirectory);
            }

            pictureDataMap = new HashSet<string>[4];
            failedDataMap = new HashSet<string>[4];
            // Starts at 1 to skip the Invalid slot. Each type gets its sets and a folder named
            // after its enum value, matching GetLocalFilePath.
            for (int n = 1; n < pictureDataMap.Length; n++)
            {
                pictureDataMap[n] = new HashSet<string>();
                failedDataMap[n] = new HashSet<string>();

                string typeDir = Path.Combine(pictureDirectory, ((PictureType)n).ToString());
                if (!DirectoryHelper.Exists(typeDir))
                {
                    DirectoryHelper.CreateDirectory(typeDir);
                }
            }

            downloadQueue = new BlockingCollection<ProfilePictureData>(new ConcurrentQueue<ProfilePictureData>());

            Thread downloadThread = new Thread(() =>
            {
                while (true)
                {
                    try
                    {
                        ProfilePictureData data = downloadQueue.Take();
                        // Failed keys are skipped. A success is added under the lock because
                        // callers read the set from other threads.
                        if (!failedDataMap[(int)data.Type].Contains(data.Data))
                        {
                            if (!DownloadPicture(data))
                            {
                                failedDataMap[(int)data.Type].Add(data.Data);
                            }
                            else
                            {
                                lock (pictureDataMap)
                                {
                                    pictureDataMap[(int)data.Type].Add(data.Data);
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Exceptions are swallowed and the loop keeps taking; it ends only when
                        // Take fails on a collection marked complete and empty.
                        if (downloadQueue.IsCompleted)
                        {
                            break;
                        }
                    }
                }
            });
            // Runs as a background thread, so this endless loop does not keep the process alive at
            // exit.
            downloadThread.IsBackground = true;
            downloadThread.Start();
        }

        #endregion

        #region Methods

        String GetLocalFilePath(ProfilePictureData data)
        {
            switch(data.Type)
            {
                case PictureType.DirectUrl:
                    String urlIdentifier = data.Data.Replace(":", "").Replace("?", "").Replace("&", "").Replace("=", "").Replace("/", "");
                    return Path.Combine(PictureType.DirectUrl.ToString(), urlIdentifier + ".png");
                case PictureType.GoogleId:
                    return Path.Combine(PictureType.GoogleId.ToString(), data.Data + ".png");
                case PictureType.FacebookId:
                    return Path.Combine(PictureType.FacebookId.ToString(), data.Data + ".png");
                default:
                    // Unknown types give an empty relative path, so callers end up with the
                    // picture directory itself.
                    return "";
            }
        }

        public void TryGetProfilePictureData(ProfilePictureData data)
        {
            if (data.Type == PictureType.Invalid || data.Data.Equals(""))
            {
                return;
            }

            // Fast path: the key is already known in memory.
            lock (pictureDataMap)
            {
                if (pictureDataMap[(int)data.Type].Contains(data.Data))
                {
                    return;
                }
            }

            string localFile = Path.Combine(pictureDirectory, GetLocalFilePath(data));
            // A file left on disk from earlier is recorded without downloading. Otherwise the
            // worker fetches it and adds the key later.
            if (File.Exists(localFile))
            {
                lock (pictureDataMap)
                {
                    pictureDataMap[(int)data.Type].Add(data.Data);
                }
                return;
            }
            else
            {
                downloadQueue.Add(data);
            }
        }

        /// <summary>
        /// True only once the key is in the in-memory set, from a disk hit or a finished download.
        /// Asking for a picture not there yet fetches it for a later call.
        /// </summary>
        public bool ProfilePictureAvailable(ProfilePictureData data)
        {
            if (data.Type == PictureType.Invalid || data.Data.Equals(""))
            {
                return false;
            }

            // This may only queue a download, so a first call returns false unless the file was
            // already on disk.
            TryGetProfilePictureData(data);

            lock (pictureDataMap)
            {
                if (pictureDataMap[(int)data.Type].Contains(data.Data))
                {
                    return true;
                }
            }

            return false;
        }

        public string GetAbsolutePicturePath(ProfilePictureData data)
        {
            string localFile = Path.Combine(pictureDirectory, GetLocalFilePath(data));
            return localFile;
        }

        public string GetPictureMaterialName(ProfilePictureData data)
        {
            string localFile = GetAbsolutePicturePath(data);
            // Same absolute path, wrapped in angle brackets.
            return "<" + localFile + ">";
        }

        private bool DownloadPicture(ProfilePictureData data)
        {
            bool success = false;
            try
            {
                String localFile = Path.Combine(pictureDirectory, GetLocalFilePath(data));

                String tempFilePath;
                String url;
                switch(data.Type)
                {
                    case PictureType.DirectUrl:
                    case PictureType.GoogleId:
                        break;
                    case PictureType.FacebookId:
                        // process needs to be 2-step:
                        // 1 get picture url of right size
                        // 2 get picture
                        tempFilePath = Path.Combine(DirectoryHelper.GetBaseDataDirectory(), "temp.json");
                        // redirect=false makes the Graph API return JSON holding the picture URL
                        // instead of the image. The shared temp.json path is used only by the
                        // single worker thread.
                        url = "http://graph.facebook.com/" + data.Data + "/picture?width=128&height=128&redirect=false";
                        if (DownloadFileBlocking(url, tempFilePath))
                        {
                            JsonFbPicture facebookPicture = JsonHelper.Deserialize<JsonFbPicture>(FileHelper.ReadAllText(tempFilePath));
                            // A silhouette means there is no real picture; false is returned and
                            // the key is marked failed.
                            if (!facebookPicture.data.is_silhouette)
                            {
                                return DownloadFileBlocking(facebookPicture.data.url, localFile);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            catch
            {
            }
            // Any exception, such as a missing data object in the JSON, ends in the empty catch
            // and gives false.
            return success;
        }

        private bool DownloadFileBlocking(string url, string tempFilePath)
        {
            // Deleting first means a failed download leaves no stale file at this path for a later
            // File.Exists check to find.
            FileHelper.SafeDelete(tempFilePath);

            bool success = false;
            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    // .Result blocks the worker until the whole body is in memory; network errors
                    // are caught, logged and give false.
                    File.WriteAllBytes(tempFilePath, httpClient.GetByteArrayAsync(url).Result);
                    success = true;
                }
            }
            catch (Exception ex)
            {
                Log.Warning("Could not download " + url + ": " + ex.Message);
            }
            return success;
        }

        #endregion
    }
}
