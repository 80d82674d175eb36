/*
 * Finds radio buttons that share a group tag in a UI scene, searching its top-level controls and
 * the children of its panels. The constructors pass a name and overlay flag to the base scene. By
 * default the name is a placeholder and the scene is not an overlay.
 */
namespace Delta.Scenes.UserInterfaces
{
    public class UIScene : BaseUI.BaseUIScene
    {
        public UIScene() : this("<DynamicCreated>", false) { }
        public UIScene(string sceneName) : this(sceneName, false) { }
        public UIScene(string sceneName, bool setIsOverlayScene) : base(sceneName, setIsOverlayScene) { }

        #region -=-=-=-=- Radio button methods -=-=-=-=-
        /// <summary> Gets a group of radio-buttons which share group-values, in terms of their 'GroupObject'-property. </summary>
        internal UserInterfaces.Controls.TODORadioButton[] GetRadioButtons(object SearchingGroupTag)
        {
            System.Collections.Generic.List<UserInterfaces.Controls.TODORadioButton> radioButtons = new System.Collections.Generic.List<UserInterfaces.Controls.TODORadioButton>();
            // Controls are scanned in order, so matches keep control order. If nothing matches,
            // the array is empty.
            for (int i = 0; i < Controls.Count; i++)
            {
                // A panel is never tested as a button itself. Only its children are searched.
                if (Controls[i] is UserInterfaces.Controls.Panel)
                {
                    foreach (var childButton in ((UserInterfaces.Controls.Panel)Controls[i]).GetChildrenOfType<UserInterfaces.Controls.TODORadioButton>())
                    {
                        // SearchingGroupTag is typed object, so == compares references. Callers
                        // must pass the same group instance the buttons hold.
                        if (childButton != null && childButton.GroupObject == SearchingGroupTag)
                        {
                            radioButtons.Add(childButton);
                        }
                    }
                }
                else
                {
                    var radioButton = Controls[i] as UserInterfaces.Controls.TODORadioButton;
                    if (radioButton != null && radioButton.GroupObject == SearchingGroupTag)
                    {
                        radioButtons.Add(radioButton);
                    }
                }
            }
            return radioButtons.ToArray();
        }
        #endregion
    }
}
