/*
 * Holds every dialog as a list of DialogStep objects keyed by a string, behind one lazily created
 * shared instance. Load fills the map from the "Dialogs" XML content, where each child node is one
 * dialog with a Key attribute and a step list. Save writes the map back out in the same shape
 * under a DialogManagerFile root, so the keyword constants must match between the two.
 */
using System;
using System.Collections.Generic;
using Delta.Utilities.Xml;
using Delta.ContentSystem.Xml;
using Delta.Utilities.Helpers;

namespace Soulcraft.Level.Dialogs
{
    public class DialogManager
    { 
        #region Class constants
        private const string DialogManagerFileName    = "Dialogs";
        private const string DialogManagerFileKeyword = "DialogManagerFile";
        private const string DialogStepContainerKeyword = "DialogStepContainer";
        private const string DialogStepListKeyword = "DialogStepList";
        private const string KeyProperty = "Key";
        #endregion

        #region Class members
        private static DialogManager instance;
        private Dictionary<string, IList<DialogStep>> dialogMap;
        public static DialogManager Instance
        {
            get
            {
                // The first read creates the manager with an empty map; later reads return that
                // same object.
                if (instance == null)
                {
                    instance = new DialogManager();
                }
                return instance;
            }
        }
        #endregion

        private DialogManager()
        {
            dialogMap = new Dictionary<string, IList<DialogStep>>();
        }

        /// <summary>
        /// Returns null when no dialog was loaded under key, because TryGetValue leaves foundDialog
        /// null on a miss.
        /// </summary>
        public IList<DialogStep> GetDialog(string key)
        {
            IList<DialogStep> foundDialog = null;
            dialogMap.TryGetValue(key, out foundDialog);
            return foundDialog;
        }

        public bool Load(bool fromContent)
        {
            XmlContent content = new XmlContent(DialogManagerFileName);
            if (content == null)
            {
                return false;
            }

            XmlNode rootNode = content.XmlData;
            if (rootNode == null)
            {
                return false;
            }

            XmlInfo info = new XmlInfo(rootNode);
            // Dictionary.Add throws when two children share the same Key, and calling Load again
            // without clearing the map adds keys that are already present.
            foreach (XmlNode childNode in rootNode.Children)
            {
                String dialogKey = childNode.GetAttribute(KeyProperty, false);
                IList<DialogStep> dialogSteps = info.ListFromXml<DialogStep>(childNode, DialogStepListKeyword);
                dialogMap.Add(dialogKey, dialogSteps);
            }
            return true;
        }

        public bool Save(string filename)
        {
            XmlNode rootNode = new XmlNode(DialogManagerFileKeyword, true);
            XmlInfo info = new XmlInfo(rootNode, 162, LoadSaveMode.InstanceMode);

            foreach (KeyValuePair<string, IList<DialogStep>> pair in dialogMap)
            {
                XmlNode dialogListNode = rootNode.AddChild(DialogStepContainerKeyword);
                dialogListNode.AddAttribute(KeyProperty, pair.Key);
                info.ListToXml<DialogStep>(dialogListNode, DialogStepListKeyword, pair.Value);
            }
            // Called after every list has been written and before the tree is saved to disk.
            info.LoadSaveFinished();

            rootNode.Save(filename);
            return true;
        }
    }
}
