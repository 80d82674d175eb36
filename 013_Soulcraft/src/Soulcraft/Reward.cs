/*
 * Holds a reward's souls and experience as SecureLong values; both are set to zero on construction
 * and by Reset.
 */
#region

using Delta.Utilities.Datatypes.AntiHack;

#endregion

namespace Soulcraft
{
    public class Reward
    {
        public SecureLong Souls { get; set; }
        public SecureLong Experience { get; set; }

        public Reward()
        {
            Reset();
        }

        public void Reset()
        {
            Souls = 0;
            Experience = 0;
        }
    }
}
