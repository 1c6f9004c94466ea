// Stand-in for the game's servers: starts the login, game and version/download servers on 127.0.0.1.
using UnityEngine;

public static class Servers
{
    static bool started;

    /// <summary>Starts them once, and points the fixed host name downloads.example at the version server.</summary>
    public static void Start()
    {
        if (started) return;
        started = true;
        GameServer.Start(ResourcesMgr.Instance.ServerPort);
        WWW.UrlMap["downloads.example"] = "http://127.0.0.1:" + VersionServer.Start();
    }
}
