using System.Collections.Generic;
using Delta.UserInterface.Base;

namespace Soulcraft.UI.InGame.SoulcraftLayout
{
    /// <summary>
    /// Local co-op on one screen: the hero's gamepad layout on the right and the guardian's
    /// controller layout mirrored on the left, applied together.
    /// </summary>
    public class CombinedGuardianControllerLayout : Layout
    {
        private readonly Layout heroLayout;
        private readonly Layout guardianLayout;

        public CombinedGuardianControllerLayout(Hud hud)
        {
            heroLayout = new GamePadLayout(hud);
            guardianLayout = new GuardianControllerLayout(hud);
        }

        public override void Apply(Dictionary<string, BaseElement> elements)
        {
            heroLayout.Apply(elements);
            guardianLayout.Apply(elements);
        }

        public override void Reset(Dictionary<string, BaseElement> elements, string identifier)
        {
            heroLayout.Reset(elements, identifier);
            guardianLayout.Reset(elements, identifier);
        }
    }
}
