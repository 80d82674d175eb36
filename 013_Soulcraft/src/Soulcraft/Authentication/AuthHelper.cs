using System;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Networking;
using Delta.Utilities.Authentication;

namespace Soulcraft.Authentication
{
    /// <summary>
    /// Contains several methods to help handling authentication.
    /// </summary>
    public static class AuthHelper
    {
        /// <summary>
        /// Gets the localized error message from the specified network error data object.
        /// </summary>
        /// <returns>The localized error.</returns>
        /// <param name="errorData">The network error data object.</param>
        public static string GetLocalizedError(NetworkErrorData errorData)
        {
            return Localization.Get(GetError(errorData));
        }

        /// <summary>
        /// Gets the error code associated with the specified network error data object.
        /// </summary>
        /// <returns>The error.</returns>
        /// <param name="errorData">The network error data object.</param>
        public static string GetError(NetworkErrorData errorData)
        {
            // A non-empty status text from the server wins over the numeric code; only an empty
            // text falls back to the code.
            if (errorData.StatusText.Equals(""))
            {
                return GetStatusCodeLocalizationId(errorData.StatusCode);
            }
            return errorData.StatusText;
        }

        /// <summary>
        /// Gets the status code localization identifier.
        /// </summary>
        /// <returns>The status code localization identifier.</returns>
        /// <param name="statucCode">Status code.</param>
        public static string GetStatusCodeLocalizationId(byte statucCode)
        { 
            // The byte is cast directly to StatusCode, so byte values and enum values must match
            // one to one.
            StatusCode status = (StatusCode)statucCode;

            switch (status)
            {
                case StatusCode.Ok:
                {
                    return "status_code_ok";
                }
                case StatusCode.OperationTimeout:
                {
                    return "status_code_operation_timeout";
                }
                case StatusCode.ProtocolVersionMismatch:
                {
                    return "status_code_protocol_version_mismatch";
                }
                case StatusCode.InternalFailure:
                {
                    return "status_code_internal_failure";
                }
                case StatusCode.UsernamePasswordWrong:
                {
                    return "status_code_username_password_wrong";
                }
                case StatusCode.UsernameAlreadyExists:
                {
                    return "status_code_username_already_exists";
                }
                case StatusCode.InvalidAuthenticationMode:
                {
                    return "status_code_invalid_authentication_mode";
                }
                case StatusCode.TokenExpired:
                {
                    return "status_code_token_expired";
                }
                case StatusCode.StoreSavegameFailed:
                {
                    return "status_code_savegame_failed";
                }
                case StatusCode.StoreLadderFailed:
                {
                    return "status_code_store_ladder_failed";
                }
                case StatusCode.AccountdataToNew:
                {
                    return "status_code_accountdata_to_new";
                }
                case StatusCode.Offline:
                {
                    return "status_code_offline";
                }
                default:
                {
                    // Unknown codes map to an empty identifier, and that is what is then passed to
                    // Localization.Get.
                    return "";
                }
            }
        }
    }
}
