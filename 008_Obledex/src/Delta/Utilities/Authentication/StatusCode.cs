/*
 * Defines byte-sized result codes, grouped by comments into network, authentication, persistence,
 * client-flow and third-party sets, though the numbers don't follow that grouping.
 */
namespace Delta.Utilities.Authentication
{
    public enum StatusCode : byte
    {
        Ok = 0,

        //NetworkError
        OperationTimeout = 1,
        ProtocolVersionMismatch = 2,
        InternalFailure = 3,
        /// <summary>
        /// Value 8 comes after the authentication codes 4 to 7 in number, yet is grouped here with
        /// the network errors.
        /// </summary>
        InvalidClientCommand = 8,

        //AuthenticationError
        UsernamePasswordWrong = 4,
        UsernameAlreadyExists = 5,
        InvalidAuthenticationMode = 6,
        TokenExpired = 7,

        //PersistenceError
        StoreSavegameFailed = 20,
        StoreLadderFailed = 21,
        AccountdataToNew = 22,

        //client flow
        Offline = 23,
        NativeLoginFailed = 24,
        NotValidated = 25,
        AlreadyAuthenticated = 26,
        UserInfoRequired = 27,

        //Authentication 3rd party
        GoogleNativeCodes = 30,
        GoogleNativeCodesEnd = 60,

        FacebookNativeCodes = 70,
        FacebookNativeCodesEnd = 80,
    }
}
