using System;
using System.Collections.Generic;

using Delta.UserInterface.Base;
using Delta.UserInterface.Hooks;

using Soulcraft.UI.Scenes;

namespace Soulcraft.Tutorial.Hooks
{
    /// <summary>
    /// <see cref="BaseHook"/> that impacts UI communication with the player during a tutorialization of game controls
    /// and switches the current <see cref="RootScene"/>.
    /// </summary>
    public class SwitchSceneHook : BaseUITutorialHook
    {
        /// <summary>
        /// <see cref="Type"/> of the <see cref="GameScene"/> that is to be switched to when this
        /// <see cref="BaseUITutorialHook"/> is activated.
        /// </summary>
        private Type nextSceneType;

        /// <summary>
        /// <see cref="Type"/> of the <see cref="TabScene"/> that is to be switched to whithin the <see cref="LaddersScene"/>
        /// when this <see cref="BaseUITutorialHook"/> is activated.
        /// </summary>
        private Type nextTabType;

        /// <summary>
        /// Initializes a new instance of the <see cref="SwitchSceneHook"/> class.
        /// </summary>
        /// <param name="sceneTypeToOpen"><see cref="Type"/> of the <see cref="GameScene"/> that is to be switched to
        /// when this BaseUITutorialHook is activated.</param>
        /// <param name="messageLocaIdentifier">Identifier of the info text that is to be shown when this
        /// <see cref="SwitchSceneHook"/> is activated.</param>
        /// <param name="optionalExectionCode">Event handler to take into the execution; can be null.</param>
        /// <param name="uiEvent"><see cref="HookEventTypes"/> that defines the event on which the hook executionis to be
        /// triggered.</param>
        /// <param name="hookTargetElement">Identifier of the <see cref="BaseElement"/> at which the hook is
        /// triggered</param>
        /// <param name="highlightElementIdentifier"><see cref="BaseElement.Identifier"/> of one or multiple
        /// <see cref="BaseElement"/>s that are to be highlighted with <see cref="BaseElement.HighlightElements"/> when
        /// this <see cref="SwitchSceneHook"/> is activated.</param>
        /// <param name="poitingElementIdentifier"><see cref="BaseElement.Identifier"/> of the <see cref="BaseElement"/>
        /// that is to be pointed to with the <see cref="RootScene.TutorialFinger"/> when this
        /// <see cref="SwitchSceneHook"/> is activated.</param>
        public SwitchSceneHook(Type sceneTypeToOpen, string messageLocaIdentifier, OnActivatedEventHandler optionalExectionCode, HookEventTypes uiEvent, string hookTargetElement, List<string> highlightElementIdentifier = null, string poitingElementIdentifier = "") : base(messageLocaIdentifier, optionalExectionCode, uiEvent, hookTargetElement, highlightElementIdentifier, poitingElementIdentifier)
        {
            this.nextSceneType = sceneTypeToOpen;
            // Null tab type marks a plain scene switch; Activate checks it to choose the
            // one-argument SwitchTab.
            this.nextTabType = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SwitchSceneHook"/> class.
        /// </summary>
        /// <param name="sceneTypeToOpen"><see cref="Type"/> of the <see cref="GameScene"/> that is to be switched to
        /// when this BaseUITutorialHook is activated.</param>
        /// <param name="tabTypeToOpen"><see cref="Type"/> of the <see cref="TabScene"/> that is to be switched to whithin
        /// the LaddersScene when this BaseUITutorialHook is activated.</param>
        /// <param name="messageLocaIdentifier">Identifier of the info text that is to be shown when this
        /// <see cref="SwitchSceneHook"/> is activated.</param>
        /// <param name="optionalExectionCode">Event handler to take into the execution; can be null.</param>
        /// <param name="uiEvent"><see cref="HookEventTypes"/> that defines the event on which the hook executionis to be
        /// triggered.</param>
        /// <param name="hookTargetElement">Identifier of the <see cref="BaseElement"/> at which the hook is
        /// triggered</param>
        /// <param name="highlightElementIdentifier"><see cref="BaseElement.Identifier"/> of one or multiple
        /// <see cref="BaseElement"/>s that are to be highlighted with <see cref="BaseElement.HighlightElements"/> when
        /// this <see cref="SwitchSceneHook"/> is activated.</param>
        /// <param name="poitingElementIdentifier"><see cref="BaseElement.Identifier"/> of the <see cref="BaseElement"/>
        /// that is to be pointed to with the <see cref="RootScene.TutorialFinger"/> when this
        /// <see cref="SwitchSceneHook"/> is activated.</param>
        public SwitchSceneHook(Type sceneTypeToOpen, Type tabTypeToOpen, string messageLocaIdentifier, OnActivatedEventHandler optionalExectionCode, HookEventTypes uiEvent, string hookTargetElement, List<string> highlightElementIdentifier = null, string poitingElementIdentifier = "") : base(messageLocaIdentifier, optionalExectionCode, uiEvent, hookTargetElement, highlightElementIdentifier, poitingElementIdentifier)
        {
            this.nextSceneType = sceneTypeToOpen;
            // A tab type here makes Activate switch both scene and tab in one call.
            this.nextTabType = tabTypeToOpen;
        }

        /// <summary>
        /// Actually activate the hook and trigger UI or navigational impact.
        /// </summary>
        /// <param name="activatedElement"><see cref="BaseElement"/> that has activated this hook.</param>
        /// <returns>if this tutorial hook triggered a recursive update to the navigation of <see cref="BaseHook"/>s in
        /// this scene.</returns>
        public override bool Activate(BaseElement activatedElement)
        {
            // The scene switch happens before the base activation so highlight and finger
            // identifiers are looked up in the new scene rather than the old one.
            if (this.nextTabType != null)
            {
                Program.RootScene.SwitchTab(this.nextSceneType, this.nextTabType);
            }
            else
            {
                Program.RootScene.SwitchTab(this.nextSceneType);
            }

            // Any navigation update reported by the base covers the scene that was just switched
            // to.
            return base.Activate(activatedElement);
        }
    }
}
