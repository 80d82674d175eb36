/*
 * Byte-sized authentication and storage result codes, with Ok at 0. Pairs of bounds are named for
 * Google and Facebook native codes.
 */
namespace Delta.Utilities.Authentication
{
    public enum StatusCode : byte
    {
        Ok = 0,
        OperationTimeout = 001,
        ProtocolVersionMismatch = 002,
        InternalFailure = 003,
        UsernamePasswordWrong = 004,
        UsernameAlreadyExists = 005,
        InvalidAuthenticationMode = 006,
        TokenExpired = 007,
        /// <summary>
        /// C# has no octal literals, so leading zeros are ignored: 020 is twenty, and the native
        /// bounds are 30, 60, 70 and 80.
        /// </summary>
        StoreSavegameFailed = 020,
        StoreLadderFailed = 021,
        AccountdataToNew = 022,
        Offline = 023,
        NativeLoginFailed = 024,
        NotValidated = 025,
        AlreadyAuthenticated = 026,
        GoogleNativeCodes=030,
        GoogleNativeCodesEnd = 060,
        FacebookNativeCodes = 070,
        FacebookNativeCodesEnd = 080
    }
}
