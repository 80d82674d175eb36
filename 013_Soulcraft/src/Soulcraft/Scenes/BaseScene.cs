using System.Collections.Generic;
using BralaVan;
using Delta.InputSystem;
using Delta.Scenes.UserInterfaces;
using Delta.Utilities.Xml;
using Soulcraft.Engine;
using Soulcraft.UI;
using Delta.Scenes.BaseUI;
using Delta.Utilities.Helpers;
using Delta.Utilities.Datatypes;
using Delta.Scenes;
using Soulcraft.UI.Widgets;
using Soulcraft.UI.Checkboxes;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Labels;
using Delta.Rendering.Enums;
using Delta.ContentSystem.Xml;

namespace Soulcraft.Scenes
{
    public class BaseScene: UIScene, IXmlSavable
    {
        #region Variables, Properties and Events
        /// <summary>
        /// The version number for serialization, can be used to support old files or show errors.
        /// </summary>
        private const int XmlVersion = 5;

        /// <summary>
        /// The keyword used for acutal storing the scene.
        /// </summary>
        public const string SceneFileKeyword = "SceneFile";

        /// <summary>
        /// The keyword used for the scene class itself in the hierarchy
        /// </summary>
        public const string SceneKeyword = "Scene";

        /// <summary>
        /// The keyword used for the UIElement list in the hierarchy
        /// </summary>
        private const string UIElementListProperty = "UIElementList";

        /// <summary>
        /// A list of children in the scene.
        /// </summary>
        public List<IUIElement> Children { get; private set; }
        #endregion
        #region Constructors
        /// <summary>
        /// Create a new ui scene.
        /// </summary>
        /// <param name="sceneName">The name of the scene.</param>
        /// <param name="isOverlayScene">Is this an overlay scene?</param>
        public BaseScene(string sceneName, bool isOverlayScene)
            : base("<" + sceneName + ">", isOverlayScene)
        {
            Children = new List<IUIElement>();
        }
        #endregion
        #region Methods
        /// <summary>
        /// Recreate the preload data so that the scene is prepared.
        /// </summary>
        public virtual void Preload()
        {
            foreach (IUIElement element in Children)
            {
                if (element != null)
                {
                    element.Preload();
                }
            }
        }

        /// <summary>
        /// Add the element and assigns an identifier.
        /// </summary>
        /// <param name="element">The element to add.</param>
        /// <param name="identifier">The identifier assigned to the element.</param>
        /// <returns>Whether the element was added.</returns>
        public virtual bool AddElement(IUIElement element, out string identifier)
        {
            identifier = "";
            int number = 0;
            foreach (IUIElement existingElement in Children)
            {
                if (existingElement == element)
                {
                    // already added.
                    number = -1;
                    break;
                }
                // Prefix matching counts every child whose identifier starts with the new one,
                // including earlier numbered copies. For example, with "Button" and "Button1"
                // present, a new "Button" becomes "Button2".
                if (existingElement.Identifier.StartsWith(element.Identifier))
                {
                    number++;
                }
            }

            if (number >= 0)
            {
                // The first element with a given identifier keeps its name unchanged; only the
                // later ones get a number appended.
                identifier = element.Identifier + (number != 0 ? number.ToString() : "");
                while (FindChild(identifier) != null)
                {
                    number++;
                    identifier = element.Identifier + number.ToString();
                }
                element.Identifier = identifier;

                Children.Add(element);

                BaseUIElement baseElement = element as BaseUIElement;
                // The element is also handed to the base scene for drawing and input; Children
                // only keeps the identifier list.
                Add(baseElement);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Returns the child with the given identifier, or null without a warning.
        /// </summary>
        /// <param name="identifier">The identifier to look for.</param>
        /// <returns>The child with this identifier, or null.</returns>
        private IUIElement FindChild(string identifier)
        {
            foreach (IUIElement child in Children)
            {
                if (child.Identifier == identifier)
                {
                    return child;
                }
            }
            return null;
        }

        /// <summary>
        /// Remove the element and mark it for deletion.
        /// </summary>
        /// <param name="element">The element to remove.</param>
        /// <returns>Whether it worked or not.</returns>
        public virtual bool RemoveElement(IUIElement element)
        {
            // The base scene is touched only when the element really was a child, so a foreign
            // element stays where it is.
            if (Children.Remove(element))
            {
                BaseUIElement baseElement = element as BaseUIElement;
                Remove(baseElement);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Overridden from and called when the scene is opened.
        /// </summary>
        public override void Open()
        {
            base.Open();

            // An element left in hover state from an earlier visit would otherwise keep showing as
            // hovered when the scene is opened again.
            for (int i = 0; i < Controls.Count; i++)
            {
                BaseUIElement element = Controls[i];
                if (element != null)
                {
                    if (element.State == Delta.Scenes.Enums.ControlState.Hovered)
                    {
                        // reset hover state
                        element.State = Delta.Scenes.Enums.ControlState.Enabled;
                    }
                }
            }
        }

        /// <summary>
        /// Update all UI elments so text and such gets updated.
        /// </summary>
        protected virtual void UpdateLanguage()
        {
            foreach (BaseUIElement element in Controls)
            {
                IUIElement child = element as IUIElement;
                if (child != null)
                {
                    child.UpdateLanguage();

                    if (child is Button)
                    {
                        Button button = child as Button;
                        // Assigning the identifier to itself makes the setter look the text up
                        // again in the current language.
                        button.I18nIdentifier = button.I18nIdentifier; // Update text
                    }
                    else if (child is Checkbox)
                    {
                        Checkbox checkbox = child as Checkbox;
                        checkbox.I18nIdentifier = checkbox.I18nIdentifier;
                    }
                    else if (child is Label)
                    {
                        Label label = child as Label;
                        label.I18nIdentifier = label.I18nIdentifier;
                    }
                    else if (child is BaseWidget)
                    {
                        BaseUIElement widget = child as BaseUIElement;
                        // Inside widgets only Button children are translated again; other nested
                        // element types keep their text.
                        foreach (BaseUIElement childElement in widget.Children)
                        {
                            IUIElement ui = childElement as IUIElement;
                            if (ui is Button)
                            {
                                Button button = ui as Button;
                                button.I18nIdentifier = button.I18nIdentifier;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Close the scene together with its overlay scenes.
        /// </summary>
        override public void Close()
        {
            // Overlay scenes are closed before this scene, so none of them outlives it.
            foreach(Scene scene in OverlayScenes)
            {
                scene.Close();
            }
            base.Close();
            
            // Make sure input gets deleted if scene is being closed
            Input.ResetAllInputs();
        }


        /// <summary>
        /// Dispose the scene.
        /// </summary>
        public override void Dispose()
        {
            // Only the identifier list is cleared here; the controls themselves are released by
            // the base Dispose.
            Children.Clear();

            base.Dispose();
        }

        /// <summary>
        /// Returns a child instance by identifier.
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        /// <returns>An UIElement or null if no instance was
        /// found matching the identifier.</returns>
        protected IUIElement GetChild(string identifier)
        {
            IUIElement child = FindChild(identifier);
            // A missing identifier does not throw; the caller gets null and has to check for it.
            if (child == null)
            {
                Log.Warning("Can not find child with the identifier '" + identifier + "'. Please check this in our scene file.");
            }
            return child;
        }

        /// <summary>
        /// Save the scene to the file.
        /// </summary>
        /// <param name="filename">The filename to save to.</param>
        public virtual bool Save(string filename)
        {
            XmlNode documentNode = SaveInMemory();
            return documentNode.Save(filename);
        }

        /// <summary>
        /// Save in memory
        /// </summary>
        /// <returns>The document node holding the scene.</returns>
        public XmlNode SaveInMemory()
        {
            XmlNode documentNode = new XmlNode(SceneFileKeyword, true);
            XmlInfo info = new XmlInfo(documentNode, XmlVersion, LoadSaveMode.InstanceMode);
            SaveToXml(documentNode, info);
            // The info helper has to be finished before the node is returned, otherwise it may not
            // hold all the data.
            info.LoadSaveFinished();
            return documentNode;
        }

        /// <summary>
        /// Load the scene from the content resource.
        /// </summary>
        /// <param name="filename">The resource name to load from.</param>
        /// <returns>Whether it was successful.</returns>
        public bool Load(string filename)
        {
            return Load(filename, false);
        }

        /// <summary>
        /// Load the scene from the file or resource.
        /// </summary>
        /// <param name="filename">The filename or resource name.</param>
        /// <param name="fromFile">Whether we want to load from a file
        /// or resource.</param>
        /// <returns>Whether it was successful.</returns>
        virtual public bool Load(string filename, bool fromFile)
        {
            XmlNode documentNode = null;
            // An empty filename loads nothing and ends up returning false through LoadFromMemory.
            if (filename != "")
            {
                if (!fromFile)
                {
                    XmlContent content = new XmlContent(filename);
                    documentNode = content.XmlData;
                }
                else
                {
                    documentNode = XmlNode.LoadFile(filename);
                }
            }

            return LoadFromMemory(documentNode);
        }

        /// <summary>
        /// Load a scene file from the memory.
        /// </summary>
        /// <param name="documentNode">The document node holding the scene.</param>
        /// <returns>Whether it was successful.</returns>
        public bool LoadFromMemory(XmlNode documentNode)
        {
            if (documentNode != null)
            {
                XmlInfo info = new XmlInfo(documentNode);
                // Only the Scene child node is read; a document without one fails to load without
                // changing the scene.
                XmlNode mapNode = documentNode.GetChild(SceneKeyword, false);
                if (mapNode != null)
                {
                    LoadFromXml(mapNode, info);
                    info.LoadSaveFinished();

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reorders the children by layer.
        /// This is actually important for reordering a map as well
        /// because the children (like the map UI elements) do not get
        /// serialized.
        /// </summary>
        public virtual void ReorderChildrenByLayer()
        {
            // All children are removed from the base scene first and then added again layer by
            // layer, so drawing follows the order of the RenderLayer values. Within a layer they
            // keep their Children order.
            foreach (IUIElement child in Children)
            {
                Remove(child as BaseUIElement);
            }

            RenderLayer[] layers = EnumHelper.GetValues<RenderLayer>();

            // add the elements based on the render layer.
            foreach (RenderLayer layer in layers)
            {
                // now iterate over the child elements and check if any related to that
                // render layer, only then add it to the current clipping region.
                foreach (IUIElement child in Children)
                {
                    // A child whose layer is not one of the RenderLayer values is removed here and
                    // never added again.
                    if (child.Layer == layer)
                    {
                        Add(child as BaseUIElement);
                    }
                }
            }
        }

        /// <summary>
        /// Kept for interface compatibility, does nothing.
        /// </summary>
        /// <param name="identifier">Ignored.</param>
        public void SetIdentifier(int identifier)
        {
        }

        /// <summary>
        /// Kept for interface compatibility.
        /// </summary>
        /// <param name="tellIfIdentifierNeeded">Ignored.</param>
        /// <returns>Always -1.</returns>
        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            return -1;
        }

        /// <summary>
        /// Save the scene to an xml node.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="info">The xml info (helper).</param>
        /// <returns>An xml node containing all the data.</returns>
        virtual public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode mapNode = info.SaveToXml(parentNode, SceneKeyword, this);

            // Children are written only in save mode, while the scene's own data is handled by
            // info.SaveToXml in either mode.
            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                info.ListToXml(mapNode, UIElementListProperty, Children);
            }

            return mapNode;
        }

        /// <summary>
        /// Load the scene from an xml node.
        /// </summary>
        /// <param name="node">The xml node.</param>
        /// <param name="info">The xml info (helper).</param>
        virtual public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            // Children are restored only when the info is in save mode, which is the mode
            // SaveInMemory writes with.
            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                // load child is a helper for getting sub-nodes from xml.
                IList<IUIElement> children = info.ListFromXml<IUIElement>(node, UIElementListProperty);

                RenderLayer[] layers = EnumHelper.GetValues<RenderLayer>();

                // add the elements based on the render layer.
                foreach (RenderLayer layer in layers)
                {
                    // now iterate over the child elements and check if any related to that
                    // render layer, only then add it to the current clipping region.
                    foreach (IUIElement child in children)
                    {
                        if (child.Layer == layer)
                        {
                            string identifier;
                            // Going through AddElement renumbers loaded identifiers when they
                            // share a prefix with existing children, so reloading into a scene
                            // that is not empty can rename elements.
                            AddElement(child, out identifier);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
