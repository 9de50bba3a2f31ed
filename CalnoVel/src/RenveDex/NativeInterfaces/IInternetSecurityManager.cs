using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;

namespace RenveDex.NativeInterfaces
{
    /// <summary>
    /// The IInternetSecurityManager interface is part of URL Security Zones.
    /// </summary>
    [ComVisible(true)]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("79EAC9EE-BAF9-11CE-8C82-00AA004BA90B")]
    public interface IInternetSecurityManager
    {
        /// <summary>
        /// Method order fixes the COM vtable slots and must match the native interface; reordering
        /// or inserting members calls the wrong slot.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.I4)]
        int SetSecuritySite(
            [In]
            IntPtr pSite);

        [PreserveSig]
        [return: MarshalAs(UnmanagedType.I4)]
        int GetSecuritySite(
            out IntPtr pSite);

        /// <summary>
        /// pdwZone is only meaningful when the returned HRESULT signals success.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.I4)]
        int MapUrlToZone(
            [In, MarshalAs(UnmanagedType.LPWStr)]
            string pwszUrl,
            out uint pdwZone,
            [In]
            uint dwFlags);

        /// <summary>
        /// pcbSecurityId goes in as the size of the pbSecurityId buffer and comes back as the byte
        /// count written, so the caller owns and sizes that buffer.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.I4)]
        int GetSecurityId(
            [In, MarshalAs(UnmanagedType.LPWStr)]
            string pwszUrl,
            [Out]
            IntPtr pbSecurityId,
            [In, Out]
            ref uint pcbSecurityId,
            [In]
            ref uint dwReserved);

        /// <summary>
        /// dwAction takes a URLACTION value and dwFlags takes ProcessUrlActionFlags bits. pPolicy
        /// is a caller buffer of cbPolicy bytes that receives a URLPOLICY value.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.I4)]
        int ProcessUrlAction(
            [In, MarshalAs(UnmanagedType.LPWStr)]
            string pwszUrl,
            uint dwAction,
            IntPtr pPolicy,
            uint cbPolicy,
            IntPtr pContext,
            uint cbContext,
            uint dwFlags,
            uint dwReserved);

        /// <summary>
        /// ppPolicy and pcbPolicy come back as a native buffer and its length, so they are only
        /// read after a success HRESULT.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.I4)]
        int QueryCustomPolicy(
            [In, MarshalAs(UnmanagedType.LPWStr)]
            string pwszUrl,
            ref Guid guidKey,
            out IntPtr ppPolicy,
            out uint pcbPolicy,
            IntPtr pContext,
            uint cbContext,
            uint dwReserved);

        /// <summary>
        /// dwZone selects the zone that lpszPattern is added to or removed from, and dwFlags
        /// selects which.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.I4)]
        int SetZoneMapping(
            uint dwZone,
            [In, MarshalAs(UnmanagedType.LPWStr)]
            string lpszPattern,
            uint dwFlags);

        /// <summary>
        /// The returned enumerator is a COM object and yields one pattern string per mapping in the
        /// zone.
        /// </summary>
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.I4)]
        int GetZoneMappings(
            [In]
            uint dwZone,
            out IEnumString ppenumString,
            [In]
            uint dwFlags);
     }

    #region Declarations

    /// <summary>
    /// Defines policy actions.
    /// Action     Description
    ///PUAF_DEFAULT - Default.
    ///PUAF_NOUI - Suppress any UI that IInternetSecurityManager::ProcessUrlAction would
    ///typically display for a zone action.
    ///PUAF_ISFILE - Target URL is the name of an existing local file.
    ///PUAF_WARN_IF_DENIED - Warn the user if the requested action is not allowed, and offer the choice to proceed.
    ///PUAF_FORCEUI_FOREGROUND - Bring the pop-up to the foreground even if a different application was in the foreground.
    ///PUAF_CHECK_TIFS - Check zone mapping even if the URL being checked has known file extensions.
    ///PUAF_DONTCHECKBOXINDIALOG - Hide the "don't ask me again for this site" check box.
    ///PUAF_TRUSTED - The calling module trusts the URL.
    ///PUAF_ACCEPT_WILDCARD_SCHEME - Check zone mapping even if the URL being checked has a known and unmapped scheme.
    ///PUAF_ENFORCERESTRICTED - Downgrade the URL zone by one.
    /// </summary>
    public enum ProcessUrlActionFlags : uint
    {
        /// <summary>
        /// These are bit flags combined with OR; for example, NOUI | WARN_IF_DENIED is 0x00000005.
        /// Zero means no flags.
        /// </summary>
        PUAF_DEFAULT = 0x00000000,
        PUAF_NOUI = 0x00000001,
        PUAF_ISFILE = 0x00000002,
        PUAF_WARN_IF_DENIED = 0x00000004,
        PUAF_FORCEUI_FOREGROUND = 0x00000008,
        PUAF_CHECK_TIFS = 0x00000010,
        PUAF_DONTCHECKBOXINDIALOG = 0x00000020,
        PUAF_TRUSTED = 0x00000040,
        PUAF_ACCEPT_WILDCARD_SCHEME = 0x00000080,
        PUAF_ENFORCERESTRICTED = 0x00000100
    }

    /// <summary>
    /// URLAction
    /// Defines standard URL actions
    /// </summary>
    public enum URLACTION : uint
    {
        /// <summary>
        /// Actions come in groups of ranges: each has a MIN and a MAX spanning a fixed block, for
        /// example 0x1000 to 0x11FF for downloads. CURR_MAX is the highest action defined in the
        /// group.
        /// </summary>
        MIN = 0x00001000,

        /// <summary>
        /// Several names share one value, such as MIN and DOWNLOAD_MIN, so ToString and parsing
        /// cannot tell these aliases apart.
        /// </summary>
        DOWNLOAD_MIN = 0x00001000,
        DOWNLOAD_SIGNED_ACTIVEX = 0x00001001,
        DOWNLOAD_UNSIGNED_ACTIVEX = 0x00001004,
        DOWNLOAD_CURR_MAX = 0x00001004,
        DOWNLOAD_MAX = 0x000011FF,

        /// <summary>
        /// ACTIVEX_RUN equals ACTIVEX_MIN, so a range check that includes MIN also matches the
        /// first real action.
        /// </summary>
        ACTIVEX_MIN = 0x00001200,
        ACTIVEX_RUN = 0x00001200,
        ACTIVEX_OVERRIDE_OBJECT_SAFETY = 0x00001201,
        ACTIVEX_OVERRIDE_DATA_SAFETY = 0x00001202,
        ACTIVEX_OVERRIDE_SCRIPT_SAFETY = 0x00001203,
        SCRIPT_OVERRIDE_SAFETY = 0x00001401,
        ACTIVEX_CONFIRM_NOOBJECTSAFETY = 0x00001204,
        ACTIVEX_TREATASUNTRUSTED = 0x00001205,
        ACTIVEX_NO_WEBOC_SCRIPT = 0x00001206,

        ACTIVEX_CURR_MAX = 0x00001206,
        ACTIVEX_MAX = 0x000013FF,

        SCRIPT_MIN = 0x00001400,
        SCRIPT_RUN = 0x00001400,
        SCRIPT_JAVA_USE = 0x00001402,
        SCRIPT_SAFE_ACTIVEX = 0x00001405,
        CROSS_DOMAIN_DATA = 0x00001406,
        SCRIPT_PASTE = 0x00001407,

        SCRIPT_CURR_MAX = 0x00001407,
        SCRIPT_MAX = 0x000015FF,

        HTML_MIN = 0x00001600,
        HTML_SUBMIT_FORMS = 0x00001601,
        HTML_SUBMIT_FORMS_FROM = 0x00001602,
        HTML_SUBMIT_FORMS_TO = 0x00001603,
        HTML_FONT_DOWNLOAD = 0x00001604,
        HTML_JAVA_RUN = 0x00001605,
        HTML_USERDATA_SAVE = 0x00001606,
        HTML_SUBFRAME_NAVIGATE = 0x00001607,
        HTML_META_REFRESH = 0x00001608,
        HTML_MIXED_CONTENT = 0x00001609,
        HTML_MAX = 0x000017FF,

        SHELL_MIN = 0x00001800,
        SHELL_INSTALL_DTITEMS = 0x00001800,
        SHELL_MOVE_OR_COPY = 0x00001802,
        SHELL_FILE_DOWNLOAD = 0x00001803,
        SHELL_VERB = 0x00001804,
        SHELL_WEBVIEW_VERB = 0x00001805,
        SHELL_SHELLEXECUTE = 0x00001806,

        SHELL_CURR_MAX = 0x00001806,
        SHELL_MAX = 0x000019FF,

        NETWORK_MIN = 0x00001A00,
        CREDENTIALS_USE = 0x00001A00,
        AUTHENTICATE_CLIENT = 0x00001A01,
        COOKIES = 0x00001A02,
        COOKIES_SESSION = 0x00001A03,
        CLIENT_CERT_PROMPT = 0x00001A04,

        COOKIES_THIRD_PARTY = 0x00001A05,
        COOKIES_SESSION_THIRD_PARTY = 0x00001A06,
        COOKIES_ENABLED = 0x00001A10,

        NETWORK_CURR_MAX = 0x00001A10,
        NETWORK_MAX = 0x00001BFF,

        JAVA_MIN = 0x00001C00,
        JAVA_PERMISSIONS = 0x00001C00,

        JAVA_CURR_MAX = 0x00001C00,
        JAVA_MAX = 0x00001CFF,

        INFODELIVERY_MIN = 0x00001D00,
        INFODELIVERY_NO_ADDING_CHANNELS = 0x00001D00,
        INFODELIVERY_NO_EDITING_CHANNELS = 0x00001D01,
        INFODELIVERY_NO_REMOVING_CHANNELS = 0x00001D02,
        INFODELIVERY_NO_ADDING_SUBSCRIPTIONS = 0x00001D03,
        INFODELIVERY_NO_EDITING_SUBSCRIPTIONS = 0x00001D04,
        INFODELIVERY_NO_REMOVING_SUBSCRIPTIONS = 0x00001D05,
        INFODELIVERY_NO_CHANNEL_LOGGING = 0x00001D06,
        INFODELIVERY_CURR_MAX = 0x00001D06,
        INFODELIVERY_MAX = 0x00001DFF,

        CHANNEL_SOFTDIST_MIN = 0x00001E00,
        CHANNEL_SOFTDIST_PERMISSIONS = 0x00001E05,
        CHANNEL_SOFTDIST_MAX = 0x00001EFF,

        URLACTION_BEHAVIOR_RUN = 0x00002000,
        INPRIVATE_BLOCKING = 0x00002700,

        FEATURE_DATA_BINDING = 0x00002106
    };

    /// <summary>
    /// Defines policies.
    /// Policy	                                        Description
    ///URLPOLICY_ALLOW - Permit the action.
    ///URLPOLICY_QUERY - Prompt the user.
    ///URLPOLICY_DISALLOW - Disallow the action.
    ///URLPOLICY_NOTIFY_ON_ALLOW - Notify the user if an action is permitted.
    ///URLPOLICY_NOTIFY_ON_DISALLOW - Notify the user if an action is disallowed.
    ///URLPOLICY_LOG_ON_ALLOW - Log the action if it is allowed.
    ///URLPOLICY_LOG_ON_DISALLOW - Log the action if it is disallowed.
    ///URLPOLICY_ACTIVEX_CHECK_LIST - ActiveX Data_Control_Safety specific.
    ///URLPOLICY_CREDENTIALS_SILENT_LOGON_OK - Put out no UI for HTTP authentication to other zones. 
    ///Put up a logon dialog for HTTP authentication to restricted zones.
    ///URLPOLICY_CREDENTIALS_MUST_PROMPT_USER - Always put out a logon dialog for HTTP authentication.
    ///URLPOLICY_CREDENTIALS_CONDITIONAL_PROMPT - Put out a logon dialog for HTTP authentication if 
    ///ANONYMOUS_FAILED only. This is the default for all intranet and trusted zones.
    ///URLPOLICY_CREDENTIALS_ANONYMOUS_ONLY - Put out no UI for HTTP authentication. This is the default for 
    ///all restricted and Internet zones.
    ///URLPOLICY_AUTHENTICATE_CLEARTEXT_OK - Send-a-password (Automatic) authentication.
    ///URLPOLICY_AUTHENTICATE_CHALLENGE_RESPONSE - Instruct wininet not to send cleartext password over 
    ///HTTP without SSL. Defaults to send-a-password authentication. 
    ///URLPOLICY_AUTHENTICATE_MUTUAL_ONLY - Instruct wininet not to do any authentication as either 
    ///send-a-password or challenge/response are unsafe.
    ///URLPOLICY_JAVA_PROHIBIT - Disallow Java applets.
    ///URLPOLICY_JAVA_LOW - Java applets in this zone require low safety.
    ///URLPOLICY_JAVA_MEDIUM - Java applets in this zone require medium safety.
    ///URLPOLICY_JAVA_HIGH - Java applets in this zone require high safety.
    ///URLPOLICY_JAVA_CUSTOM - Custom safety for ability to access all URLs of the zone where the code is from.
    ///URLPOLICY_CHANNEL_SOFTDIST_PROHIBIT - Prohibit a corporate user from completing a CDF software 
    ///distribution channel code download, and notify a home user of download blockage.
    ///URLPOLICY_CHANNEL_SOFTDIST_PRECACHE - Prompt the user.
    ///URLPOLICY_CHANNEL_SOFTDIST_AUTOINSTALL - Permit the action.
    /// </summary>
    public enum URLPOLICY : uint
    {
        /// <summary>
        /// The low values ALLOW, QUERY and DISALLOW give the permission. NOTIFY and LOG are extra
        /// bits OR-ed onto it; for example, 0x00000083 is DISALLOW with LOG_ON_DISALLOW.
        /// </summary>
        ALLOW = 0x00000000,
        QUERY = 0x00000001,
        DISALLOW = 0x00000003,
        NOTIFY_ON_ALLOW = 0x00000010,
        NOTIFY_ON_DISALLOW = 0x00000020,
        LOG_ON_ALLOW = 0x00000040,
        LOG_ON_DISALLOW = 0x00000080,
        ACTIVEX_CHECK_LIST = 0x00010000,

        /// <summary>
        /// The values 0x00010000 through 0x00030000 are reused by the credential, authentication,
        /// Java and channel groups. They only mean something next to the matching URLACTION and
        /// cannot be told apart by enum name.
        /// </summary>
        CREDENTIALS_SILENT_LOGON_OK = 0x00000000,
        CREDENTIALS_MUST_PROMPT_USER = 0x00010000,
        CREDENTIALS_CONDITIONAL_PROMPT = 0x00020000,
        CREDENTIALS_ANONYMOUS_ONLY = 0x00030000,

        AUTHENTICATE_CLEARTEXT_OK = 0x00000000,
        AUTHENTICATE_CHALLENGE_RESPONSE = 0x00010000,
        AUTHENTICATE_MUTUAL_ONLY = 0x00030000,

        JAVA_PROHIBIT = 0x00000000,
        JAVA_HIGH = 0x00010000,
        JAVA_MEDIUM = 0x00020000,
        JAVA_LOW = 0x00030000,
        JAVA_CUSTOM = 0x00800000,

        CHANNEL_SOFTDIST_PROHIBIT = 0x00010000,
        CHANNEL_SOFTDIST_PRECACHE = 0x00020000,
        CHANNEL_SOFTDIST_AUTOINSTALL = 0x00030000,

        /// <summary>
        /// This is a separate bit that can be OR-ed with any of the permission values.
        /// </summary>
        DONTCHECKDLGBOX = 0x00000100
    };

    #endregion
}
