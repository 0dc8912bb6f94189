/// <summary>
/// Compile-time app constants: the name and version strings, build flags, the server host key, web
/// page paths, store links and OS type codes. GetOsType and GetStoreUrl return the Android values
/// without checking the platform.
/// </summary>
public static class AppDef
{
    public const string APP_NAME = "むしマスター！2";
    public const string APP_VERSION = "1.2.0";
    public const string VERSION_CODE = "5";

    public const bool IS_DEBUG = false;
    public const bool IS_PURCHASE_DEBUG = false;

    /// <summary>
    /// Must equal one of the keys that NetworkDef.CreateNetworkHost switches on, or the created
    /// host's URLs stay unset.
    /// </summary>
    public const string HOST_KEY = "producion";

    // Web
    public const string WEB_NOTICES_PATH = "web/notices";
    public const string WEB_TERMS_PATH = "web/options/terms";
    public const string WEB_TOKUSYO_PATH = "web/options/tokusyo";
    public const string INQUIRY_MAIL_ADDRESS = "support@insect2.example";

    public const string STORE_SCHEME_URL_IOS = "itms-apps:://itunes.apple.com/app/%E3%82%80%E3%81%97%E3%83%9E%E3%82%B9%E3%82%BF%E3%83%BC-2/idYOUR_APP_STORE_ID?l=ja&ls=1&mt=8";
    public const string STORE_SCHEME_URL_ANDROID = "market://details?id=YOUR_APP_PACKAGE_ID&hl=ja";

    public const int OS_TYPE_IOS = 1;
    public const int OS_TYPE_ANDROID = 2;
    public const int OS_TYPE_UNKNOWN = 99;

    public static int GetOsType()
    {
        return OS_TYPE_ANDROID;
    }

    public static string GetStoreUrl()
    {
        return STORE_SCHEME_URL_ANDROID;
    }
}
