using System.Collections.Generic;

using Delta.UserInterface.Base;
using Delta.UserInterface.Hooks;

using Soulcraft.UI.Scenes.Popups.Base;

namespace Soulcraft.Tutorial.Hooks
{
    /// <summary>
    /// <see cref="BaseHook"/> that impacts UI communication with the player during a tutorialization of game controls
    /// and triggers a <see cref="BasePopupScene"/> to appear in the <see cref="RootScene"/>.
    /// </summary>
    public class OpenPopupHook : BaseUITutorialHook
    {
        /// <summary>
        /// <see cref="BasePopupScene"/> that is to be shown in the <see cref="RootScene.BlockUIBackground"/> once this
        /// <see cref="BaseUITutorialHook"/> is activated.
        /// </summary>
        private BasePopupScene popup;

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenPopupHook"/> class.
        /// </summary>
        /// <param name="popupToOpen"><see cref="BasePopupScene"/> that is to be shown once this hook is activated.
        /// </param>
        /// <param name="messageLocaIdentifier">Identifier of the info text that is to be shown when this
        /// <see cref="OpenPopupHook"/> is activated.</param>
        /// <param name="optionalExectionCode">Event handler to take into the execution; can be null.</param>
        /// <param name="uiEvent"><see cref="HookEventTypes"/> that defines the event on which the hook executionis to be
        /// triggered.</param>
        /// <param name="hookTargetElement">Identifier of the <see cref="BaseElement"/> at which the hook is
        /// triggered</param>
        /// <param name="highlightElementIdentifier"><see cref="BaseElement.Identifier"/> of one or multiple
        /// <see cref="BaseElement"/>s that are to be highlighted with <see cref="BaseElement.HighlightElements"/> when
        /// this <see cref="OpenPopupHook"/> is activated.</param>
        /// <param name="poitingElementIdentifier"><see cref="BaseElement.Identifier"/> of the <see cref="BaseElement"/>
        /// that is to be pointed to with the <see cref="RootScene.TutorialFinger"/> when this
        /// <see cref="OpenPopupHook"/> is activated.</param>
        public OpenPopupHook(BasePopupScene popupToOpen, string messageLocaIdentifier, OnActivatedEventHandler optionalExectionCode, HookEventTypes uiEvent, string hookTargetElement, List<string> highlightElementIdentifier = null, string poitingElementIdentifier = "") : base(messageLocaIdentifier, optionalExectionCode, uiEvent, hookTargetElement, highlightElementIdentifier, poitingElementIdentifier)
        {
            // The popup instance is kept and reopened on every activation of this hook.
            this.popup = popupToOpen;
        }

        /// <summary>
        /// Actually activate the hook and trigger UI or navigational impact.
        /// </summary>
        /// <param name="hookTargetElement"><see cref="BaseElement"/> that has activated this hook.</param>
        /// <returns>if this tutorial hook triggered a recursive update to the navigation of <see cref="BaseHook"/>s in
        /// this scene.</returns>
        public override bool Activate(BaseElement hookTargetElement)
        {
            // The popup is opened before the base activation so that the element lookups for
            // highlight and finger can resolve elements inside the popup.
            Program.RootScene.OpenPopupScene(this.popup);

            // The return value is the base result, reporting whether the hook navigation was
            // updated recursively.
            return base.Activate(hookTargetElement);
        }
    }
}
