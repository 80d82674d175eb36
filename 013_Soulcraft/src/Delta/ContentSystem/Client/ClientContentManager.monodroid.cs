using System;
using Android.Runtime;
using BralaVan;
using Delta.Utilities;
using System.Collections.Generic;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Client
{
    /// <summary>
    ///   ContentManager for client application
    /// </summary>
    [Preserve(AllMembers = true)]
    public class ClientContentManager : ContentManager
    {
        /// <summary>
        /// Chosen once per instance from the debug setting, before the content list is loaded.
        /// </summary>
        public readonly string ContentDataFilename = Settings.Debug.GraphicModule.Equals("Xna") ? "Content.xnb" : "Content.xml";

        /// <summary>
        ///   Initializes a new instance of the <see cref="ClientContentManager" /> class.
        /// </summary>
        public ClientContentManager()
        {
        }

        protected override void LoadContentList(string localContentPath)
        {
            contentDataDictionary = ContentData.LoadContentDataList(localContentPath, ContentDataFilename);
            // An empty list stops the application unless the content-server flag allows running
            // without content.
            if (contentDataDictionary.Count == 0)
            {
                if (IgnoreNoContentForContentServer)
                {
                    return;
                }
                Application.Error("Cannot continue, unable to load '" + ContentDataFilename + "' file. Cannot use any content! Make sure the file exists and is correct for the target platform.");
            }
        }

        protected internal override ContentData GetContentData(Content contentClass,
                                                      string name,
                                                      ContentType type)
        {
            // Only creates a fallback when the base lookup finds nothing.
            var contentData = base.GetContentData(contentClass, name, type);
            if (contentData != null)
            {
                return contentData;
            }

            List<ContentData> contentList = null;

            // This happens when either no content is available (gets reloaded every 30s), or when a unit-test suite fails
            if (contentDataDictionary.Count == 0)
            {
                Log.Warning("ContentDataDictionary was empty, make sure that content is loaded and that you didn't start multiple unit tests.", false);
            }
            // These two names are looked up on purpose without content, so their warning is
            // suppressed.
            if (name != "Berserker" &&  // Berserker is a special case from LevelGenerator.cs, ignore it
                name != "LifeStealHealEffectName")
            {
                // For some reason this a very useful message as developer to keep on agile workflow, just ignore it if nessessary
                Log.Warning("Failed to find content file for name '" + name + "' of type '" + type.ToString() + "', can only use fallback content until the content file is available.", false);
            }
            // Fallback uses English, an empty path and a size of 0, stamped with the current time.
            var fallbackContent = new ContentData(name, type, English, "", Application.ProjectName, false, 0, DateTime.Now);
            // Storing the fallback means every call that misses the base lookup appends another
            // entry under the same name.
            if (!contentDataDictionary.TryGetValue(name, out contentList))
            {
                contentList = new List<ContentData>();
                contentDataDictionary.Add(name, contentList);
            }
            contentList.Add(fallbackContent);
            return fallbackContent;
        }

        public override void Run()
        {
            base.Run();
        }
    }
}
