using System.Collections.Generic;

using Delta.UserInterface.Base;
using Delta.UserInterface.Hooks;

namespace Soulcraft.Tutorial.Hooks
{
    /// <summary>
    /// <see cref="BaseHook"/> that impacts UI communication with the player during a tutorialization of game controls
    /// and advances the menu tutorial to its next state.
    /// </summary>
    public class TutorialProgressHook : BaseUITutorialHook
    {
        /// <summary>
        /// <see cref="MenuTutorialState"/> that is to be set once this <see cref="BaseUITutorialHook"/> is activated.
        /// </summary>
        private MenuTutorialState nextTutorial;

        /// <summary>
        /// Initializes a new instance of the <see cref="TutorialProgressHook"/> class.
        /// </summary>
        /// <param name="nextTutorialStep"><see cref="MenuTutorialState"/> that is to be set once this hook is activated.
        /// </param>
        /// <param name="messageLocaIdentifier">Identifier of the info text that is to be shown when this
        /// <see cref="TutorialProgressHook"/> is activated.</param>
        /// <param name="optionalExectionCode">Event handler to take into the execution; can be null.</param>
        /// <param name="uiEvent"><see cref="HookEventTypes"/> that defines the event on which the hook executionis to be
        /// triggered.</param>
        /// <param name="hookTargetElement">Identifier of the <see cref="BaseElement"/> at which the hook is
        /// triggered</param>
        /// <param name="highlightElementIdentifier"><see cref="BaseElement.Identifier"/> of one or multiple
        /// <see cref="BaseElement"/>s that are to be highlighted with <see cref="BaseElement.HighlightElements"/> when
        /// this <see cref="TutorialProgressHook"/> is activated.</param>
        /// <param name="poitingElementIdentifier"><see cref="BaseElement.Identifier"/> of the <see cref="BaseElement"/>
        /// that is to be pointed to with the tutorial finger when this <see cref="TutorialProgressHook"/> is activated.</param>
        public TutorialProgressHook(MenuTutorialState nextTutorialStep, string messageLocaIdentifier, OnActivatedEventHandler optionalExectionCode, HookEventTypes uiEvent, string hookTargetElement, List<string> highlightElementIdentifier = null, string poitingElementIdentifier = "") : base(messageLocaIdentifier, optionalExectionCode, uiEvent, hookTargetElement, highlightElementIdentifier, poitingElementIdentifier)
        {
            // The state is stored at construction and applied only on activation, so building the
            // hook has no effect on tutorial progress.
            this.nextTutorial = nextTutorialStep;
        }

        /// <summary>
        /// Actually activate the hook and trigger UI or navigational impact.
        /// </summary>
        /// <param name="activatedElement"><see cref="BaseElement"/> that has activated this hook.</param>
        /// <returns>if this tutorial hook triggered a recursive update to the navigation of <see cref="BaseHook"/>s in
        /// this scene.</returns>
        public override bool Activate(BaseElement activatedElement)
        {
            // The tutorial state is set before the base activation, so the base activation and its
            // handler run with the new state already in place.
            Program.RootScene.SetTutorialState(this.nextTutorial);

            return base.Activate(activatedElement);
        }
    }
}
