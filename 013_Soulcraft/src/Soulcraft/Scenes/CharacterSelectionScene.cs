/*
 * Shows the account's characters in a preview carousel and lets the player pick one to play,
 * create a new one or delete one. The preview list holds a placeholder at index 0 for the create
 * slot, so character i of AccountData.CharacterList sits at preview index i + 1, and every handler
 * converts between the two. Update polls the widget's selected index and, when it changes, sets
 * the current player, the remembered last character and the button captions. Choosing a character
 * opens the main scene, or loads the first level directly for a character with no progress.
 */
using Soulcraft.Engine;
using Soulcraft.Helpers;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Labels;
using Soulcraft.UI.Widgets;
using Delta.InputSystem;
using Delta.Rendering;
using Delta.Rendering.Models;
using Delta.Scenes;
using Delta.Scenes.BaseUI;
using Delta.Scenes.Enums;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.I18n;
using AccountData = Soulcraft.Player.AccountData;

namespace Soulcraft.Scenes
{
    public class CharacterSelectionScene : SoulcraftScene
    {
        private CharacterPreviewWidget characterPreviewWidget;
        private Label characterNameLabel;
        private Button createChooseButton, deleteButton;
        /// <summary>
        /// Index the preview had at the last Update; -1 never matches a real index, so the first
        /// Update always runs the refresh.
        /// </summary>
        private int lastCharacterId;

        public CharacterSelectionScene() : base(Scenes.CharacterSelectionScene)
        {
            Load("SelectCharacterScene");

            characterPreviewWidget = GetChild("charakterPreviewWidget") as CharacterPreviewWidget;
            characterNameLabel = GetChild("nameLabel") as Label;

            createChooseButton = GetChild("chooseButton") as Button;
            createChooseButton.Clicked += CreateButton_Clicked;
            deleteButton = GetChild("deleteButton") as Button;
            deleteButton.Clicked += DeleteButton_Clicked;

            lastCharacterId = -1;
        }

        public override void Open()
        {
            characterPreviewWidget.Characters.Clear();
            if (MasterScene.AccountData != null)
            {
                // UnitRace.None fills preview index 0, the create slot.
                characterPreviewWidget.Characters.Add(UnitRace.None);
                foreach (BasePlayer player in MasterScene.AccountData.CharacterList)
                {
                    characterPreviewWidget.Characters.Add(player.Race);
                }
                int lastCharakterId = MasterScene.AccountData.LastPlayedCharakterId;
                // The stored last-played index is applied only if it is in range and its entry is
                // not null; for example, LastPlayedCharakterId 2 selects preview index 3.
                if (lastCharakterId < MasterScene.AccountData.CharacterList.Count &&
                    MasterScene.AccountData.CharacterList[lastCharakterId] != null)
                {
                    characterPreviewWidget.CharacterId = lastCharakterId + 1;
                    characterNameLabel.I18nIdentifier = MasterScene.AccountData.CharacterList[lastCharakterId].Name;
                }
            }
            
            base.Open();

            MasterScene.DeactivateNfc();
        }

        protected override void Update()
        {
            base.Update();

            if (lastCharacterId != characterPreviewWidget.CharacterId)
            {
                int newCharacterId = characterPreviewWidget.CharacterId;
                if (MasterScene.AccountData != null)
                {
                    AccountData accountXml = MasterScene.AccountData;

                    // Index 0 is the create slot, so no player is current and the name is cleared.
                    if (newCharacterId == 0)
                    {
                        characterNameLabel.Text = "";
                        MasterScene.Player = null;
                    }
                    else
                    {
                        // Selecting a character writes its list index back as
                        // LastPlayedCharakterId, cast to byte, which the next Open and LoginScene
                        // use; for example, preview 4 stores 3 and makes CharacterList[3] the
                        // player.
                        accountXml.LastPlayedCharakterId = (byte) (newCharacterId - 1);
                        MasterScene.Player = accountXml.CharacterList[newCharacterId - 1];
                        characterNameLabel.Text = MasterScene.Player.Name;
                    }
                }

                if (newCharacterId == 0)
                {
                    createChooseButton.Text = Language.Get("menu_create");
                    deleteButton.State = ControlState.Enabled;
                }
                else
                {
                    createChooseButton.Text = Language.Get("menu_choose");
                    deleteButton.State = ControlState.Hovered;
                }

                UpdatePlayerStats();

                // Updated last, so the refresh runs once per change of selection.
                lastCharacterId = characterPreviewWidget.CharacterId;
            }
        }

        private void CreateButton_Clicked(BaseUIElement sender, Command inputData)
        {
            // inputData may be null, which lets this handler run without an input command.
            if (inputData != null)
            {
                inputData.IsHandled = true;
            }

            if (characterPreviewWidget.CharacterId == 0)
            {
                // The create slot opens character creation unless the list has already reached
                // AccountData.MaxCharacterCount.
                if (MasterScene.AccountData.CharacterList.Count >= AccountData.MaxCharacterCount)
                {
                    MessageBox.Show("Info", "You have already six characters. Please delete one of them to create a new one.",
                                                     MessageButton.OK);
                }
                else
                {
                    MasterScene.Next(Scenes.CharacterCreationScene);
                }
            }
            else
            {
                // The chosen character is saved, and its resources and model are loaded before the
                // scene changes.
                MasterScene.AccountData.Save();
                MasterScene.Player.LoadResources();
                MasterScene.PlayerModel = new Model(MasterScene.Player.MeshName);

                // The 0, 1, 1 triple matches the LocationId, LevelId and Tier set on the level
                // below. A character with other completed levels that lacks this entry gets it,
                // plus 0, 2, 1 from level 2 up, the same repair LoginScene makes after loading. A
                // character with no completed levels starts that first level at once.
                if (!MasterScene.Player.LevelProgressManager.Done(0,1,1))
                {
                  if (MasterScene.Player.LevelProgressManager.CompletedLevels()>0)
                    {
                        MasterScene.Player.LevelProgressManager.Add(0,1,1);
                        if (MasterScene.Player.Level >= 2 && ! MasterScene.Player.LevelProgressManager.Done(0,2,1))
                        {
                           MasterScene.Player.LevelProgressManager.Add(0,2,1);
                        }
                        
                    }
                    else
                    {
                        Soulcraft.Level.MetaLevel level = Soulcraft.Level.MetaLevelData.Get(0, 1);
                        level.LocationId = 0;
                        level.LevelId = 1;
                        level.Tier = 1;

                       
                        MasterScene.Player.PrepareStartLevel();
                        // The first level opens through a LoadingScene and the method returns, so
                        // on this path the main scene is not opened and NFC is not activated.
                        LoadingScene loadingScene = new LoadingScene(MasterScene, level);
                        loadingScene.Open();
                        return;
                    }    
                }

                MasterScene.Next(Scenes.MainScene);
                MasterScene.ActivateNfc();
            }
        }

        private void DeleteButton_Clicked(BaseUIElement sender, Command inputData)
        {
            // Preview index 0 is the create slot, which gives -1 here, so nothing is deleted from
            // it.
            int currentId = characterPreviewWidget.CharacterId - 1;
            if (currentId != -1)
            {
                if (MasterScene.AccountData != null)
                {
                    MessageBox.Show("Confirm", "Do you really want to delete this character?",
                                                     MessageButton.YesNo,
                                                     (result) =>
                                                     {
                                                         if (result == MessageResult.Yes)
                                                         {
                                                             AccountData accountData = MasterScene.AccountData;
                                                             // Both lists drop the same character, the preview
                                                             // one shifted by one for the placeholder. The
                                                             // preview then selects currentId, the entry before
                                                             // the removed one. For example, deleting preview 2
                                                             // removes CharacterList[1] and selects preview 1, or
                                                             // the create slot if the first character is deleted.
                                                             accountData.CharacterList.RemoveAt(currentId);
                                                             characterPreviewWidget.Characters.RemoveAt(currentId + 1);
                                                             characterPreviewWidget.CharacterId = currentId;
                                                             UpdatePlayerStats();
                                                             // The account is saved only after the user confirms
                                                             // with Yes.
                                                             accountData.Save();
                                                         }
                                                     });
                }
            }
            inputData.IsHandled = true;
        }
    }
}
