/// <summary>
/// Holds network timeouts and maps a host key to server base URLs. CreateNetworkHost switches on
/// the key and fills appHost and imageHost. An unknown key returns a NetworkHost with both fields
/// left unset.
/// </summary>
public static class NetworkDef
{
    public const string TOKENKEY = "insect2-token";
    public const float APP_REQUEST_TIMEOUT_INTERVAL = 60.0f; //sec
    public const float ASSET_REQUEST_TIMEOUT_INTERVAL = 120.0f; //sec
    /// <summary>
    /// Four app-request timeouts: 60 × 4 = 240 seconds.
    /// </summary>
    public const float FORCE_TIMEOUT_INTERVAL = (APP_REQUEST_TIMEOUT_INTERVAL * 4); //sec
    /// <summary>
    /// The keys that CreateNetworkHost recognises.
    /// </summary>
    public static string[] AppHosts = {
        "staging",
        "producion",
        "local"
    };

    public static NetworkHost CreateNetworkHost(string key)
    {
        NetworkHost networkHost = new NetworkHost();
        switch(key)
        {
        case "staging":
            networkHost.appHost = "http://staging.insect2.example/";
            networkHost.imageHost = "http://staging.insect2.example/";
            break;
        case "producion":
            networkHost.appHost = "https://insect2.example/";
            networkHost.imageHost = "https://insect2.example/";
            break;
        case "local":
            networkHost.appHost = "http://local.insect2.example/";
            networkHost.imageHost = "http://local.insect2.example/";
            break;
        }
        return networkHost;
    }
}
