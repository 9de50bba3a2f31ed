/*
 * Contract for the error from a failed repository call: the numeric Code, the Message and the raw
 * Response, plus predicates that sort it into auth, permission, mention-limit, paywall,
 * login-device, email and password-rule cases.
 */
using RestSharp.Deserializers;
using CalnoVel.Models;

namespace CalnoVel.Models.Repositories
{
    public interface IEvmevoRepositoryError
    {
        int Code { get; set; }
        string Message { get; set; }
        string GetWhitelistTokenFromError();
        bool IsAuthError();
        bool IsUnprocessableEntityError();
        bool AreCredentialsMissing();
        bool IsRolePermissionDisabled();
        bool IsRecipientRolePermissionDisabled();
        bool IsAttachmentPermissionDisabled();
        bool IsRoomTooBigForAllMention();
        bool IsRoomTooBigForPresentMention();
        bool IsLimitedLoginDevices();
        /// <summary>
        /// When ignoreErrorCode is true, any 422 counts, whatever error code the body carries.
        /// </summary>
        bool IsPaywallDisabledError(bool ignoreErrorCode = false);
        bool IsPaywallDisabledForHostError();
        bool HasEmailErrors();
        bool IsEmailTakenError();
        bool HasErrorCodeForKey(int err, string key);
        void ShowGeneralError(bool isUserAction = true);
        /// <summary>
        /// Returns the message through an out parameter next to the bool.
        /// </summary>
        bool IsInvalidPassword(out string errorMessage);
        bool HasFailedAnyOfThePasswordRules();
        int GetPasswordMinLength();
        /// <summary>
        /// These password-rule checks return bool?, so null is a third outcome apart from pass and
        /// fail, and callers must handle all three.
        /// </summary>
        bool? HasPassedPasswordLengthRule();
        bool? HasPassedPasswordLowercaseRule();
        bool? HasPassedPasswordUppercaseRule();
        bool? HasPassedPasswordNumberRule();
        bool? HasPassedPasswordSpecialCharacterRule();
        string Response { get; }
    }
}
