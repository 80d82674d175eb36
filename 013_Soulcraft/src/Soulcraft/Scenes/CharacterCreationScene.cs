using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Level;
using Soulcraft.Player;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Textboxes;
using Soulcraft.UI.Widgets;
using Delta.Scenes;
using Delta.Scenes.BaseUI;
using Delta.Scenes.UserInterfaces.Controls;
#if !WINDOWS_STOREAPP && !SILVERLIGHT
using Delta.Utilities.Helpers;
using Soulcraft.Engine;
using Button = Soulcraft.UI.Buttons.Button;
#endif

namespace Soulcraft.Scenes
{
    /// <summary>
    /// Describes the CharacterCreationScene of Soulcraft.
    /// </summary>
    public class CharacterCreationScene : SoulcraftScene
    {
        private CharacterPreviewWidget characterPreviewWidget;
        private Textbox characterNameTextbox;
        private Button createButton;

        public bool ForceCharacterNaming { get; set; }

        #region Constructor

        /// <summary>
        /// Creates a new CharacterCreationScene.
        /// </summary>
        public CharacterCreationScene()
            : base(Scenes.CharacterCreationScene)
        {
            Load("CreateCharacterScene");

            characterNameTextbox = GetChild("Textbox") as Textbox;
            createButton = GetChild("Button") as Button;
            createButton.Clicked += CreateButton_Clicked;

            characterPreviewWidget = GetChild("CharakterPreviewWidget") as CharacterPreviewWidget;
            characterPreviewWidget.Characters.Clear();
            characterPreviewWidget.Characters.Add(UnitRace.Angel);
        }
#endregion

#region Methods

        public override void Open()
        {
            //Determine if the player can choose his character or not
            if (ForceCharacterNaming)
            {
                if (MasterScene.Player != null)
                {
                    switch (MasterScene.Player.Race)
                    {
                        case UnitRace.Angel:
                            characterPreviewWidget.CharacterId = 0;
                            break;
                        case UnitRace.Demon:
                            characterPreviewWidget.CharacterId = 1;
                            break;
                        case UnitRace.Human:
                            characterPreviewWidget.CharacterId = 2;
                            break;
                    };
                    characterNameTextbox.Text = MasterScene.Player.Name;
                }

                characterPreviewWidget.Navigatable = false;
                createButton.I18nIdentifier =  "menu_continue";
            }
            else
            {
                characterPreviewWidget.Navigatable = true;
                characterNameTextbox.Text = "";
                createButton.I18nIdentifier = "menu_create";
            }
            base.Open();
            MasterScene.ShowAd(MasterScene.AdGravity.Bottom, MasterScene.AdGravity.Left);
        }

	    public override void Close()
	    {
            base.Close();
            ForceCharacterNaming = false;
	    }

        private void CreateButton_Clicked(BaseUIElement sender, Delta.InputSystem.Command inputData)
        {
            inputData.IsHandled = true;
            //check if the character has to be named, because we have a new player
            if (ForceCharacterNaming)
            {
                if (characterNameTextbox.Text == "")
                {
                    MessageBox.Show("Info", "Give your character a name.", MessageButton.OK);
                    return;
                }

                if (MasterScene.Player != null)
                {
                    MasterScene.Player.Name = characterNameTextbox.Text;
                }
#if !WINDOWS_STOREAPP && !SILVERLIGHT
                else
                {
                    Log.Warning("Try to rename a null player!");
                }
#endif
                BackExecute();
            }
            else
            {
                UnitRace race = characterPreviewWidget.Characters[characterPreviewWidget.CharacterId];
                if (race != UnitRace.Angel)
                {
                    MessageBox.Show("Info", "The chosen character will coming soon.Please choose another one.", MessageButton.OK);
                    return;
                }
                if (characterNameTextbox.Text == "")
                {
                    MessageBox.Show("Info", "Give your character a name.", MessageButton.OK);
                    return;
                }

                AccountData accountData = MasterScene.AccountData;
                BasePlayer selectedCharacter = null;
                switch (race)
                {
                    case UnitRace.Angel:
                    default:
                        selectedCharacter = Angel.DefaultAngel;
                        break;
                }

                selectedCharacter.Name = characterNameTextbox.Text;
                accountData.CharacterList.Add(selectedCharacter);
                int newCharacterId = 0;
                for (int i = 0; i < accountData.CharacterList.Count; i++)
                    if (accountData.CharacterList[i] == selectedCharacter)
                    {
                        newCharacterId = i;
                        break;
                    }
                accountData.LastPlayedCharakterId = newCharacterId;
                MasterScene.Player = selectedCharacter;

#if !WINDOWS_STOREAPP && !SILVERLIGHT
                MasterScene.Player.LoadResources();
                MasterScene.PlayerModel = new Delta.Rendering.Models.Model(selectedCharacter.MeshName);
#endif
                MasterScene.AccountData.Save();

                MetaLevel startLevel = MetaLevelData.Get(0, 1);
                startLevel.LocationId = 0;
                startLevel.LevelId = 1;
                startLevel.Tier = 1;
                MasterScene.Player.PrepareStartLevel();
                LoadingScene loadingScene = new LoadingScene(MasterScene, startLevel);
                loadingScene.Open();
            }
        }

        protected override void BackExecute()
        {
            if (MasterScene.PreviousScene == Scenes.CharacterSelectionScene)
                MasterScene.Previous();
            else
                MasterScene.Next(Scenes.MainScene);
        }
        #endregion

    }
}
