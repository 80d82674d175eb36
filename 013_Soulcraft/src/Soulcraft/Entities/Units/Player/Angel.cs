using Delta.Utilities.Datatypes;
using Soulcraft.Equipment;
using Soulcraft.Skills.Shapes;
using Soulcraft.SurvivalMode;

namespace Soulcraft.Entities.Units.Player
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class Angel : BasePlayer
    {
        #region Static Characters
        /// <summary>
        /// A new level 1 angel with its first items and hero skills.
        /// </summary>
        public static BasePlayer DefaultAngel
        {
            get { return Create(1); }
        }

        /// <summary>
        /// The angels played in the flashback levels of the campaign, each at the level of its
        /// place in the story.
        /// </summary>
        public static BasePlayer FlashBackAngel1
        {
            get { return Create(3); }
        }

        public static BasePlayer FlashBackAngel2
        {
            get { return Create(8); }
        }

        public static BasePlayer FlashBackAngel3
        {
            get { return Create(15); }
        }

        public static BasePlayer FlashBackAngel4
        {
            get { return Create(23); }
        }

        /// <summary>
        /// The hero a survival match is played with: its level, shape and items.
        /// </summary>
        public static BasePlayer Create(SurvivalMatchData match)
        {
            Angel angel = new Angel { ShapeId = (SkinId)match.PlayerCharacterShapeId };
            angel.BaseLevel = match.PlayerCharacterLevel;
            angel.UpdateValuesByLevel(match.PlayerCharacterLevel);
            angel.UpdateShape();
            foreach (Item item in match.PlayerCharacterItems)
            {
                item.LoadResources();
                angel.AddItem(item);
            }
            return angel;
        }
        #endregion

        /// <summary>
        /// True once the angel plays its winning animation at the end of a won level.
        /// </summary>
        public bool WinningAnimation { get; set; }

        #region Constructor
        public Angel()
            : this(Vector.Zero, Vector.Zero)
        { }

        public Angel(Vector setPosition)
            : this(setPosition, Vector.Zero)
        { }

        public Angel(Vector setPosition, Vector setOrientation)
            : base("Angel", setPosition, setOrientation)
        {
            Race = UnitRace.Angel;
        }
        #endregion

        /// <summary>
        /// The angel lights up when it takes souls.
        /// </summary>
        public void TriggerSoulGlow()
        {
            Blink(new PreciseColor(Color.Teal), 0.3f);
        }

        private static Angel Create(int level)
        {
            Angel angel = new Angel();
            angel.BaseLevel = level;
            angel.Level = level;
            angel.UpdateShape();
            angel.ChangeItemSet();
            return angel;
        }
    }
}
