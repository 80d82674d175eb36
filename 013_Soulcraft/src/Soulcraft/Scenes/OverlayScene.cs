/*
 * Declares a scene type that adds nothing beyond passing its name on to BaseScene.
 */
using Delta.Scenes;
using Delta.Rendering.Enums;
using BralaVan;
using Delta.Rendering;
using Soulcraft.Entities.Units.Player;
using Soulcraft.UI.Labels;
using Soulcraft.UI.Widgets;
using Soulcraft.UI.Buttons;
using Delta.InputSystem;
using Soulcraft;
using Soulcraft.I18n;
using Soulcraft.Entities.Units;
using Delta.Scenes.BaseUI;
using Delta.Utilities.Datatypes;
using Delta.Rendering.Basics.Materials;
using Delta.Utilities.Xml;
using BralaVan.Dynamic;
using Delta.Scenes.UserInterfaces;
using Soulcraft.Quests;
using HoneyTracks;

namespace Soulcraft.Scenes
{
    public class OverlayScene : BaseScene
    {
        /// <summary>
        /// The second base argument is true, as ChooseSkillMenu also passes to its base.
        /// </summary>
        public OverlayScene(string name)
            : base(name, true)
        {
        }
    }
}
