// Stand-in for the game's servers: starts the login, game and version/download servers on 127.0.0.1.
using UnityEngine;

public static class Servers
{
    static int versionPort;

    /// <summary>Starts them once; points the fixed host name downloads.example at the version server.</summary>
    public static void Start()
    {
        if (versionPort == 0)
        {
            GameServer.Start(ResourcesMgr.Instance.ServerPort);
            versionPort = VersionServer.Start();
        }
        WWW.UrlMap["downloads.example"] = "127.0.0.1:" + versionPort;
    }
}
