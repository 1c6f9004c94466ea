// Stand-in for the game's version/download server (https://downloads.example): plain HTTP on 127.0.0.1, the version JSON and a resource zip.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class VersionServer
{
    /// <summary>The versions announced (by hand: the environment variables); null announces the game's own (data/version).</summary>
    public static string ProgramVersion = Environment.GetEnvironmentVariable("PROGRAM_VERSION"), ResourceVersion = Environment.GetEnvironmentVariable("RESOURCE_VERSION");

    public static int Start()
    {
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        var http = new HttpListener();
        http.Prefixes.Add("http://127.0.0.1:" + port + "/");
        http.Start();
        new Thread(() => { while (true) { var c = http.GetContext(); try { Answer(c); } catch (Exception) { } } }) { IsBackground = true }.Start();
        return port;
    }

    static void Answer(HttpListenerContext c)
    {
        string[] local = CompareVersion.GetLoaclVersion().Split(',');
        string resource = ResourceVersion ?? local[0];
        byte[] zip = Zip();
        int steps = int.Parse(resource.Substring(resource.IndexOf('.') + 1));
        byte[] body = c.Request.Url.AbsolutePath.EndsWith(".zip") ? zip : Encoding.UTF8.GetBytes(
            "{\"program_version\":\"" + (ProgramVersion ?? local[1]) + "\",\"resource_version\":\"" + resource +
            "\",\"url\":\"https://downloads.example/game/version" + resource.Substring(resource.IndexOf(':') + 1) + ".zip\",\"resource_version_size\":[" + string.Join(",", Enumerable.Repeat(zip.Length, steps)) + "]}");
        c.Response.OutputStream.Write(body);
        c.Response.Close();
    }

    /// <summary>The resource update, unpacked into the device's folder: one file and a blank placeholder picture of 1 MB.</summary>
    static byte[] Zip()
    {
        var ms = new MemoryStream();
        using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
        {
            using (var w = new StreamWriter(zip.CreateEntry("update.txt").Open()))
                w.Write("resources " + ResourceVersion);
            using (var s = zip.CreateEntry("blank.png", CompressionLevel.NoCompression).Open()) s.Write(new byte[1 << 20]);
        }
        return ms.ToArray();
    }
}
