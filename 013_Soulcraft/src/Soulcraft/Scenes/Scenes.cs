/*
 * Identifiers for each scene the game can switch to, from intro, login and character screens
 * through shop, world and level screens to the editor and downloader, plus Invalid.
 */
namespace Soulcraft.Scenes
{
    /// <summary>
    /// The possible scenes
    /// </summary>
    public enum Scenes
    {
        IntroScene,
        StartScene,
        LoginScene,
        AccountCreationScene,
        SyncScene,
        CharacterSelectionScene,
        CharacterCreationScene,
        MainScene,
        SettingsScene,
        CreditsScene,
        GoldScene,
        ShopScene,
        InventoryScene,
        WorldScene,
        LocationScene,
        RewardScene,
        LevelEndScene,
        LevelEditorScene,
        MultiplayerScene,
        ContentDownloaderScene,
        Invalid,
    }
}
