namespace Soulcraft.UI.Scenes.Popups.Menu
{
    using Base;

    using Campaign;
    using Delta.UserInterface.Controls;
    using Delta.UserInterface.I18n;
    using Delta.Utilities.Datatypes;
    using Delta.Utilities.Helpers.Preloading;

    using Guardian;

    using Skills;

    /// <summary>
    /// The guardian skill info box.
    /// </summary>
    [UICache]
    public class GuardianPopup : BaseDetailPopup
    {
        /// <summary>
        /// The currently assigned <see cref="GuardianSpirit" />.
        /// </summary>
        private GuardianSpirit spirit;

        #region Controls

        /// <summary>
        /// <see cref="Panel" /> Skill T1.
        /// </summary>
        private Panel skillIcon1;

        /// <summary>
        /// <see cref="Panel" /> Skill T2.
        /// </summary>
        private Panel skillIcon2;

        /// <summary>
        /// <see cref="Panel" /> Skill T3.
        /// </summary>
        private Panel skillIcon3;

        /// <summary>
        /// <see cref="Panel" /> Skill T4.
        /// </summary>
        private Panel skillIcon4;

        /// <summary>
        /// <see cref="Label" /> Skill T1.
        /// </summary>
        private Label skillLabel1;

        /// <summary>
        /// <see cref="Label" /> Skill T2.
        /// </summary>
        private Label skillLabel2;

        /// <summary>
        /// <see cref="Label" /> Skill T3.
        /// </summary>
        private Label skillLabel3;

        /// <summary>
        /// <see cref="Label" /> Skill T4.
        /// </summary>
        private Label skillLabel4;

        #endregion

        #region Properties

        /// <summary>Sets the <see cref="GuardianSpirit" /> whose skills this popup shows.</summary>
        public GuardianSpirit Spirit
        {
            // Write-only; needs AssignReferences to have run and the spirit to have at least four
            // skills, or the indexing throws.
            set
            {
                spirit = value;
                // The header key is built from the spirit's material name plus "_name".
                HeaderText = Localization.Get(spirit.MaterialName + "_name");
                skillIcon1.DefaultMaterial.Name = spirit.SkillSystem.Skills[0].MaterialName;
                skillIcon2.DefaultMaterial.Name = spirit.SkillSystem.Skills[1].MaterialName;
                skillIcon3.DefaultMaterial.Name = spirit.SkillSystem.Skills[2].MaterialName;
                skillIcon4.DefaultMaterial.Name = spirit.SkillSystem.Skills[3].MaterialName;
                skillLabel1.Text = Localization.Get(spirit.SkillSystem.Skills[0].Description);
                skillLabel2.Text = Localization.Get(spirit.SkillSystem.Skills[1].Description);
                skillLabel3.Text = Localization.Get(spirit.SkillSystem.Skills[2].Description);
                skillLabel4.Text = Localization.Get(spirit.SkillSystem.Skills[3].Description);
            }
        }

        #endregion

        #region Constructor

        /// <summary>Initializes a new instance of the <see cref="GuardianPopup" /> class.</summary>
        public GuardianPopup()
            : this(false)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="GuardianPopup" /> class.</summary>
        /// <param name="constructFromContent">
        /// Set to <see langword="true" /> to construct the instance from its content
        /// <see cref="string" />; otherwise, <see langword="false" />.
        /// </param>
        public GuardianPopup(bool constructFromContent)
            : base(constructFromContent, ButtonFlags.Right)
        {
            // The layout is loaded from the "GuardianPopup" content; child names below must match
            // it.
            contentName = "GuardianPopup";
        }

        #endregion

        #region Member Functions

        public override void AssignReferences()
        {
            base.AssignReferences();

            skillIcon1 = GetChild<Panel>("SkillIcon1");
            skillIcon2 = GetChild<Panel>("SkillIcon2");
            skillIcon3 = GetChild<Panel>("SkillIcon3");
            skillIcon4 = GetChild<Panel>("SkillIcon4");

            skillLabel1 = GetChild<Label>("SkillLabel1");
            skillLabel2 = GetChild<Label>("SkillLabel2");
            skillLabel3 = GetChild<Label>("SkillLabel3");
            skillLabel4 = GetChild<Label>("SkillLabel4");

        }

        /// <inheritdoc />
        public override void Open()
        {
            base.Open();
        }

        #endregion Methods
    }
}
