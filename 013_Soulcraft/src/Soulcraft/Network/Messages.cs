namespace Soulcraft.Network
{
    /// <summary>
    /// Specifies the different server message types.
    /// </summary>
    public enum Messages
    {
        /// <summary>
        /// Message codes by implicit position; both client and server must agree, so append new
        /// ones only.
        /// </summary>
        ClientConnect,
        TextMessage,
        ServerRandomSalt,
        ClientAuthenticate,
        ServerAuthenticationStatus,
        ClientLoadSavegame,
        ServerSendSavegame,
        ClientStoreSavegame,
        ServerStoredSavegame,
        /// <summary>
        /// One purchase message per store platform, each with its own code.
        /// </summary>
        ClientPurchases,
        ClientPurchasesIOS,
        ClientPurchasesMetro,
        ClientPurchasesAmazon,
        ServerProcessPurchaseResult,
        ClientRegisterAccount,
        ServerRegisteredAccount,
        ClientCheckPaidGold,
        ServerCheckPaidGoldResponse,
        ClientClaimPaidGold,
        ServerClaimPaidGoldResult,
        /// <summary>
        /// Another player's savegame, by user id; answered with ServerSendSavegame.
        /// </summary>
        ClientLoadPlayerSavegame,
        /// <summary>
        /// The own league: its fights, players and the own place, as LadderContainer writes it.
        /// </summary>
        ClientLoadLeague,
        ServerSendLeague
    }
}
