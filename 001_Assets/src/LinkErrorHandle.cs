/*
 * Defines the result codes that the link callbacks report and turns native error strings into
 * them. Native layers send text such as "NETWORK" or "ERROR_NETWORK". getResultCode matches that
 * text exactly and returns the enum value. Several aliases collapse onto one code, and anything
 * unrecognised, null included, becomes ERROR_UNKNOWN.
 */
using System.Collections.Generic;

public class LinkErrorHandle
{
    /// <summary>
    /// Values are set explicitly and are not in declaration order. Each number from 0 through 30 is
    /// used exactly once, so a new code needs 31 or higher to stay distinct.
    /// </summary>
    public enum ResultCode
    {
        SUCCESS = 0,
        ERROR_NETWORK = 1,   // The network is unavailable.
        ERROR_SERVER = 2,
        ERROR_DISK = 3,
        CANCELED = 4,
        ERROR_INVALID_RESPONSE = 5,
        UNAVAILABLE_CLIENT_SETTING = 6,
        UNAVAILABLE_SERVER_SETTING = 7,
        AVAILABLE = 8,
        UNAVAILABLE_CHILD_WITHOUT_PARENT = 9,
        REGISTERED = 10,
        ERROR_NOT_FOUND = 11,
        ERROR_PURCHASE_INCORRECT = 12,
        ERROR_RETRY_LIMIT_EXCEEDED = 13,
        ERROR_GAME_SERVER_DELIVER_FAILED = 14,
        ERROR_GOOGLE_PURCHASE_FAILURE = 22,
        ERROR_CONSUME_FAILURE = 23,
        ERROR_NO_NEED_TO_RESTORE = 15,
        ERROR_DIFFERENT_LINK_AUTH_TOKEN = 16,
        /// <summary>
        /// getResultCode has no case that returns this code, nor any case for
        /// ERROR_LOGIN_EXTERNAL_SERVER through ERROR_APPLE_PURCHASE_FAILURE below.
        /// </summary>
        ERROR_NO_LINK_AUTH_TOKEN = 24,
        ERROR_PROCESS_CONFLICTED = 17,
        ERROR_BIRTHDATE_NOT_REGISTERED = 18,
        RESTORE_FINISHED = 21,
        ERROR_FETCH_ITEM_FAILED = 19,
        ERROR_LOGIN_EXTERNAL_SERVER = 25,
        ERROR_MULTIPLE_BUY_REQUEST_REFUSED = 26,
        ERROR_GUI_ALREADY_OPENED = 27,
        ERROR_EMPTY_INAPP_RECEIPT = 28,
        ERROR_RECEIPT_NOT_EXIST = 29,
        ERROR_APPLE_PURCHASE_FAILURE = 30,
        ERROR_UNKNOWN = 20
    }

    static Dictionary<string, int> atd;

    /// <summary>
    /// A string switch compares with ordinal equality, so matching is case-sensitive: "network" is
    /// not "NETWORK" and yields ERROR_UNKNOWN. A null detail matches no case and also reaches the
    /// default.
    /// </summary>
    public static ResultCode getResultCode(string detail)
    {
        switch (detail) {
            case "NOERROR":
            case "SUCCESS":
                return ResultCode.SUCCESS;

            case "NETWORK":
            case "ERROR_NETWORK":
                return ResultCode.ERROR_NETWORK;

            case "ERROR_SERVER":
                return ResultCode.ERROR_SERVER;

            case "DISK":
            case "ERROR_DISK":
                return ResultCode.ERROR_DISK;

            case "ERROR_INVALID_RESPONSE":
                return ResultCode.ERROR_INVALID_RESPONSE;

            // Native text and enum names differ here: the restricted-profile string becomes
            // UNAVAILABLE_CLIENT_SETTING.
            case "UNAVAILABLE_RESTRICTED_PROFILE":
                return ResultCode.UNAVAILABLE_CLIENT_SETTING;

            case "UNAVAILABLE_SERVER_SETTING":
            case "ERROR_LINK_SERVER_PURCHASE_DISABLED":
                return ResultCode.UNAVAILABLE_SERVER_SETTING;

            case "AVAILABLE":
                return ResultCode.AVAILABLE;

            case "ERROR_NOT_FOUND":
            case "ERROR_LINKUSER_NOT_FOUND":
                return ResultCode.ERROR_NOT_FOUND;

            case "UNAVAILABLE_CHILD_WITHOUT_PARENT":
                return ResultCode.UNAVAILABLE_CHILD_WITHOUT_PARENT;

            case "CANCELED":
            case "UNAVAILABLE_CANCELED":
                return ResultCode.CANCELED;

            case "REGISTERED":
                return ResultCode.REGISTERED;

            case "ERROR_INCORRECT_RECEIPT":
                return ResultCode.ERROR_PURCHASE_INCORRECT;

            case "ERROR_RETRY_LIMIT_EXCEEDED":
                return ResultCode.ERROR_RETRY_LIMIT_EXCEEDED;

            case "ERROR_GAME_SERVER_DELIVER_FAILED":
                return ResultCode.ERROR_GAME_SERVER_DELIVER_FAILED;

            // Three different native failures share one code, so callers cannot tell them apart
            // after mapping.
            case "ERROR_EXTERNAL_SERVICE_UNAVAILABLE":
            case "ERROR_GOOGLE_PURCHASE_FAILURE":
            case "ERROR_INVALID_PAYLOAD":
                return ResultCode.ERROR_GOOGLE_PURCHASE_FAILURE;

            case "ERROR_CONSUME_FAILURE":
                return ResultCode.ERROR_CONSUME_FAILURE;

            // A restore inventory failure is reported as ERROR_FETCH_ITEM_FAILED.
            case "ERROR_INVENTORY_FAILURE_FOR_RESTORE":
                return ResultCode.ERROR_FETCH_ITEM_FAILED;

            case "ERROR_NO_NEED_TO_RESTORE":
                return ResultCode.ERROR_NO_NEED_TO_RESTORE;

            case "ERROR_DIFFERENT_LINK_AUTH_TOKEN":
                return ResultCode.ERROR_DIFFERENT_LINK_AUTH_TOKEN;

            case "RESTORE_FINISHED":
                return ResultCode.RESTORE_FINISHED;

            case "ERROR_PROCESS_CONFLICTED":
                return ResultCode.ERROR_PROCESS_CONFLICTED;

            // ERROR_NOT_REGISTERED is reported as ERROR_BIRTHDATE_NOT_REGISTERED, not as
            // ERROR_NOT_FOUND.
            case "ERROR_NOT_REGISTERED":
                return ResultCode.ERROR_BIRTHDATE_NOT_REGISTERED;

            // The wrappers depend on this fallback: a null or unexpected error string yields
            // ERROR_UNKNOWN instead of an exception.
            default:
                return ResultCode.ERROR_UNKNOWN;
        }
    }
}
