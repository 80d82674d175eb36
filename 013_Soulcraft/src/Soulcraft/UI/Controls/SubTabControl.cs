/*
 * A RadioGroup subclass that adds no behaviour; the parameterless constructor simply passes false
 * on to the base.
 */
using System.Diagnostics.CodeAnalysis;
using Delta;

namespace Soulcraft.UI.Controls
{
    public class SubTabControl : Delta.UserInterface.Controls.Groups.RadioGroup
    {
        public SubTabControl() : this(false)
        {
        }

        public SubTabControl(bool constructFromContent) : base(constructFromContent)
        {
        }
    }
}
