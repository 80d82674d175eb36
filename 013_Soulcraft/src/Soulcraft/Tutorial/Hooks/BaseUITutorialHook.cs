using System.Collections.Generic;

using Delta.UserInterface.Base;
using Delta.UserInterface.Hooks;
using Delta.UserInterface.I18n;

using Soulcraft.UI.Scenes;
using Soulcraft.UI.Widgets;

namespace Soulcraft.Tutorial.Hooks
{
    /// <summary>
    /// <see cref="BaseHook"/> that impacts UI communication with the player during a tutorialization of game controls.
    /// </summary>
    public class BaseUITutorialHook : BaseHook
    {
        /// <summary>
        /// Identifier of the info text that is to be shown when this <see cref="BaseUITutorialHook"/> is activated.
        /// </summary>
        public string InfoTextLocaId;

        /// <summary>
        /// <see cref="BaseElement.Identifier"/> of one or multiple <see cref="BaseElement"/>s that are to be highlighted with
        /// <see cref="BaseElement.HighlightElements"/> when this <see cref="BaseHook"/> is activated.
        /// </summary>
        public List<string> HighlightElementIdentifier;

        /// <summary>
        /// <see cref="BaseElement.Identifier"/> of the <see cref="BaseElement"/> that is to be pointed to with the
        /// <see cref="RootScene.TutorialFinger"/> when this <see cref="BaseHook"/> is activated.
        /// </summary>
        public string PoitingElementIdentifier;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseUITutorialHook"/> class.
        /// </summary>
        /// <param name="messageLocaIdentifier">Identifier of the info text that is to be shown when this <see cref="BaseUITutorialHook"/> is activated.</param>
        /// <param name="optionalExectionCode">Event handler to take into the execution; can be null.</param>
        /// <param name="uiEvent"><see cref="HookEventTypes"/> that defines the event on which the hook executionis to be triggered.</param>
        /// <param name="hookTargetElement">Identifier of the <see cref="BaseElement"/> at which the hook is
        /// triggered</param>
        /// <param name="highlightElementIdentifier"><see cref="BaseElement.Identifier"/> of one or multiple
        /// <see cref="BaseElement"/>s that are to be highlighted with <see cref="BaseElement.HighlightElements"/> when
        /// this <see cref="BaseHook"/> is activated.</param>
        /// <param name="poitingElementIdentifier"><see cref="BaseElement.Identifier"/> of the <see cref="BaseElement"/>
        /// that is to be pointed to with the <see cref="RootScene.TutorialFinger"/> when this <see cref="BaseHook"/> is
        /// activated.</param>
        public BaseUITutorialHook(string messageLocaIdentifier, OnActivatedEventHandler optionalExectionCode, HookEventTypes uiEvent, string hookTargetElement, List<string> highlightElementIdentifier = null, string poitingElementIdentifier = "")
        {
            // An empty string hides the hint on activation; a null value is compared unequal to ""
            // and is passed on to the localization lookup.
            this.InfoTextLocaId = messageLocaIdentifier;

            this.HighlightElementIdentifier = highlightElementIdentifier;
            this.PoitingElementIdentifier = poitingElementIdentifier;

            this.OnActivated = optionalExectionCode;
            this.EventType = uiEvent;
            this.TargetHookId = hookTargetElement;
        }

        /// <summary>
        /// Actually activate the hook and trigger UI or navigational impact.
        /// </summary>
        /// <param name="activatedElement"><see cref="BaseElement"/> that has activated this hook.</param>
        /// <returns>if this tutorial hook triggered a recursive update to the navigation of <see cref="BaseHook"/>s in
        /// this scene.</returns>
        public override bool Activate(BaseElement activatedElement)
        {
            // The input list is replaced before the highlight loop, so only elements found in this
            // activation take input; with no highlight list it stays empty.
            BaseElement.ActiveInputElements = new List<BaseElement>();

            RootScene rootScene = Program.RootScene;

            if (InfoTextLocaId != "")
            {
                rootScene.TutorialHint.Show(Localization.Get(InfoTextLocaId));
            }
            else
            {
                rootScene.TutorialHint.Visible = false;
            }
            if (HighlightElementIdentifier != null)
            {
                // The finger and hint are appended last so they stay visible among the highlighted
                // elements, even when no identifier resolves.
                List<BaseElement> highlightElements = new List<BaseElement>();

                foreach (string element in this.HighlightElementIdentifier)
                {
                    BaseElement highlightElement = BaseElement.HookManager.GetElementFromId(element);
                    // Unresolved identifiers are skipped rather than failing, so a step can name
                    // elements of a scene that is not loaded yet.
                    if (highlightElement != null) // the element might not be loaded
                    {
                        highlightElements.Add(highlightElement);
                        BaseElement.ActiveInputElements.Add(highlightElement);
                    }
                }

                highlightElements.Add(rootScene.TutorialFinger);
                highlightElements.Add(rootScene.TutorialHint);

                BaseElement.HighlightElements = highlightElements;
            }
            else
            {
                // Null clears any highlight left by the previous tutorial step.
                BaseElement.HighlightElements = null;
            }

            // Only the empty string stops the finger; a null identifier is still handed to the
            // element lookup and then to Point.
            if (PoitingElementIdentifier != "")
            {
                Program.RootScene.TutorialFinger.Point(
                    BaseElement.HookManager.GetElementFromId(PoitingElementIdentifier),
                    Delta.UserInterface.LayoutProperties.HorizontalAlignmentType.Left,
                    Delta.UserInterface.LayoutProperties.VerticalAlignmentType.Center,
                    TutorialFinger.SoulcraftMenuTutorialFingerOffset
                );
            }
            else
            {
                Program.RootScene.TutorialFinger.Stop();
            }

            // The base activation runs after all UI state is set, so its result and any handler
            // see the updated hint, highlight and finger.
            return base.Activate(activatedElement);
        }
    }
}
