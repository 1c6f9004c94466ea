using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using MiniJSON;
using ICSharpCode.SharpZipLib.Zip;

public class CompareVersion : MonoBehaviour
{
    public Dialog dialog;//提示框

    private static string downloadUrl;//下载地址
    public static string serverResourceVersion;//服务器资源版本
    public static string localResourceVersion;//本地资源版本
    public static string currentResourceVersion;//当前资源版本
    public static string serverProgramVersion;//服务器游戏版本
    public static string localProgramVersion;//本地游戏版本 
    public static string currentProgramVersion;//当前游戏版本零时
    private bool isDownloadFinish = true;//判断是否下载结束
    private static int versionCount;//版本相差量
    private static List<int> versionSize;//下载文件大小
    private static string gameUrl = "https://downloads.example/game/starzuma.apk";//游戏库地址
#if UNITY_EDITOR
    public static string serverVersionUrl = "https://downloads.example/game/version-editor.txt";//服务器版本号地址
#else
         public static string serverVersionUrl = "https://downloads.example/game/version.txt";//服务器版本号地址
#endif
	
    public QQLoginButton qqLoginButton;//微信登录
    public UISlider downloadSilder;//下载进度条
    public Load load;//读取进度条
    public static bool compareFinish = false;//比较结束
    public UILabel downloadTxt;//下载百分比
    private bool curVersionFinish = false;//初始化判断
    private int curVersionSize = 0;//当前下载大小
    private int downloadedSize = 0;//已下载大小
    private static bool inited = false;//判断初始化
    private static Dictionary<string, int> gs;
    private static Dictionary<string, int> gt;
    void Start()
    {
        load.Open();
        inited = true;
        StartCoroutine(CompareWithVersion(serverVersionUrl));
    }

    void Update()
    {
        if (curVersionSize != 0)
        {
            downloadSilder.value = (float)downloadedSize / curVersionSize;
            downloadTxt.text = downloadSilder.value.ToString("P0");
        }
        //load finish
        if (isDownloadFinish && curVersionFinish && downloadSilder.value == 1f)
        {
            Debug.Log("SSSSSSSSSS");
            curVersionFinish = false;
            dialog.Open("游戏更新成功", null);
            PlayerPrefs.SetString("ResourceVersion", serverResourceVersion);
            currentResourceVersion = serverResourceVersion;
            Debug.Log(currentResourceVersion);
            downloadSilder.gameObject.SetActive(false);
            qqLoginButton.gameObject.SetActive(true);
        }
    }
    //初始化服务器版本
    public IEnumerator InitServerVersion(string serverVersionUrl)
    {
        Debug.Log("Initstar>>1");
        load.Open();
        Debug.Log("Initstar>>2");
        inited = true;
        Debug.Log("Initstar>>3");
        InitVersion();
        Debug.Log("Init star>>4");
        WWW wwwServerVersion = null;
        Debug.Log("Initstar>>5");
        try
        {
            wwwServerVersion = new WWW(serverVersionUrl);
        }
        catch { wwwServerVersion = null; }

        yield return wwwServerVersion;
        if (wwwServerVersion.error != null)
        {
            UnityEngine.Debug.Log(wwwServerVersion.error);
            wwwServerVersion.Dispose();
            yield break;
        }
        if (wwwServerVersion.isDone)
        {
            Dictionary<string, object> dicJson = Json.Deserialize(wwwServerVersion.text) as Dictionary<string, object>;
            foreach (KeyValuePair<string, object> item in dicJson)
            {
                switch (item.Key)
                {
                    case "program_version":
                        serverProgramVersion = item.Value.ToString();
                        break;
                    case "resource_version":
                        serverResourceVersion = item.Value.ToString();
                        break;
                    case "url":
                        downloadUrl = item.Value.ToString();
                        break;
                    case "resource_version_size":
                        List<object> versionSizeTemp = (List<object>)item.Value;
                        versionSize = new List<int>();
                        foreach (var size in versionSizeTemp)
                        {
                            versionSize.Add(Convert.ToInt32(size));
                        }
                        break;
                }
            }
            compareFinish = true;
            load.Close();
        }
       
    }
    //跟服务器版本比较
    private IEnumerator CompareWithVersion(string serverVersionUrl)
    {
        InitVersion();
        WWW wwwServerVersion = null;
        try 
        {
            wwwServerVersion = new WWW(serverVersionUrl); 
        }
        catch{ wwwServerVersion = null; }
        
        yield return wwwServerVersion;
        if (wwwServerVersion.error != null)
        {
            UnityEngine.Debug.Log(wwwServerVersion.error);
            wwwServerVersion.Dispose();
            yield break;
        }
        if (wwwServerVersion.isDone)
        {
            Dictionary<string, object> dicJson = Json.Deserialize(wwwServerVersion.text) as Dictionary<string, object>;
            foreach (KeyValuePair<string, object> item in dicJson)
            {
                switch (item.Key)
                {
                    case "program_version":
                        serverProgramVersion = item.Value.ToString();
                        break;
                    case "resource_version":
                        serverResourceVersion = item.Value.ToString();
                        break;
                    case "url":
                        downloadUrl = item.Value.ToString();
                        break;
                    case "resource_version_size":
                        List<object> versionSizeTemp = (List<object>)item.Value;
                        versionSize = new List<int>();
                        foreach (var size in versionSizeTemp)
                        {
                            versionSize.Add(Convert.ToInt32(size));
                        }
                        break;
                }
            }
            compareFinish = true;
            load.Close();
        }

        Debug.Log(currentResourceVersion + "!!!");

        int serverNum = Convert.ToInt32(serverResourceVersion.Substring(serverResourceVersion.IndexOf('.') + 1, serverResourceVersion.Length - serverResourceVersion.IndexOf('.') - 1));
        int currentNum = Convert.ToInt32(currentResourceVersion.Substring(currentResourceVersion.IndexOf('.') + 1, currentResourceVersion.Length - currentResourceVersion.IndexOf('.') - 1));
        versionCount = serverNum - currentNum;
        //比较版本
        if (localProgramVersion == serverProgramVersion || currentProgramVersion == serverProgramVersion)
        {
            if (localResourceVersion == serverResourceVersion || currentResourceVersion == serverResourceVersion)
            {
                qqLoginButton.gameObject.SetActive(true);
            }
            else
            {
                UnityEngine.Debug.Log(currentResourceVersion+"!!!"+serverResourceVersion);
                dialog.Open("检测到资源更新,是否进行更新?", () =>
                {
                    downloadSilder.gameObject.SetActive(true);
                    StartCoroutine(DownLoadServerResource(downloadUrl, versionCount));
                });
            }
        }
        else
        {
            dialog.Open("检测到游戏更新,是否进行更新?", () =>
            {

                qqLoginButton.gameObject.SetActive(true);
                Application.OpenURL(gameUrl);
            }, 
            () =>
            {
                qqLoginButton.gameObject.SetActive(true);
            });
           
        }
    }

    public static string GetLoaclVersion()
    {
        TextAsset textAsset =  Resources.Load("data/version", typeof(TextAsset)) as TextAsset;
        MemoryStream ms = new MemoryStream(textAsset.bytes);
        StreamReader sr = null;
        try
        {
            sr = new StreamReader(ms);

        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log(e.ToString());
        }
        return sr.ReadLine();
    }
    //初始化版本参数
    private static void InitVersion()
    {
        string[] versions = GetLoaclVersion().Split(',');
        localResourceVersion = versions[0];
        localProgramVersion = versions[1];
        currentProgramVersion = versions[1];
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("ResourceVersion")))
        {
            currentResourceVersion = "resource-version:1.0";
        }
        else
        {
            currentResourceVersion = PlayerPrefs.GetString("ResourceVersion");
        }
       UnityEngine.Debug.Log(localResourceVersion + "........................................");
    }
    //下载压缩包
    private IEnumerator DownLoadServerResource(string serverResourceUrl, int versionCount)
    {
        for (int i = 0; i < versionCount; i++)
        {
            curVersionSize += versionSize[(versionSize.Count - (i + 1))];
        }
        Debug.Log(curVersionSize);
        if (versionCount>1)
        {
            for(int i=1;i<versionCount+1;i++)
            {
                if (isDownloadFinish)
                {
                    string url = string.Empty;
                    string[] currentNun = currentResourceVersion.Split('.');
                    string[] currentUrl = serverResourceUrl.Split('.');
                    for (int j = 0; j < currentUrl.Length; j++)
                    {
                        currentUrl[currentUrl.Length - 2] = (Convert.ToInt32(currentNun[currentNun.Length - 1]) + i).ToString();
                        url += currentUrl[j] + (j == currentUrl.Length - 1 ? string.Empty : ".");
                    }
                    WWW w = null;
                    try
                    {
                        w = new WWW(url);
                    }
                    catch{ w = null; }
                    
                    yield return w;
                    if (w.error != null)
                    {
                        dialog.Open(w.error, null);
                        w.Dispose();
                        isDownloadFinish = false;
                        yield break;
                    }
                    if (w.isDone)
                    {
                        string[] fileName = url.Split('/');
                        File.WriteAllBytes(Application.persistentDataPath+"/"+ fileName[fileName.Length-1], w.bytes);
                        downloadedSize += w.size;
                        if (!UnPackFiles(Application.persistentDataPath + "/", Application.persistentDataPath + "/" + fileName[fileName.Length - 1]))
                        {
                            dialog.Open("资源文件解压失败,请重新下载游戏", null);
                            isDownloadFinish = false;
                            break;
                        }
                    }
                }
            }

            curVersionFinish = true;
        }
        else if (versionCount < 0)
        {
            dialog.Open("游戏发生未知错误!", null);
        }
        else
        {
            WWW wwwServerResource = null;
            try
            {
                wwwServerResource = new WWW(serverResourceUrl);
            }
            catch{ wwwServerResource = null; }
            
            yield return wwwServerResource;

            if (wwwServerResource.error != null)
            {
                dialog.Open("更新失败,请重新进入游戏,下载地址出错", null);
                wwwServerResource.Dispose();
                yield break;
            }
            
        
            curVersionSize = wwwServerResource.size;
            if (wwwServerResource.isDone)
            {
                string[] versionParts = serverResourceVersion.Split(':');
                File.WriteAllBytes(Application.persistentDataPath + "/version" + versionParts[1] + ".zip", wwwServerResource.bytes);
                if (!UnPackFiles(Application.persistentDataPath + "/", Application.persistentDataPath + "/" + "version" + versionParts[1] + ".zip"))
                {
                    isDownloadFinish = false;
                    dialog.Open("资源文件解压失败,请重新下载游戏", null);
                }
                else
                {
                    downloadedSize = curVersionSize;
                    curVersionFinish = true;
                }
            }
        }
    }

    //解压zip
    public bool UnPackFiles(string path, string filePath)
    {
        try
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            path = Path.GetDirectoryName(path);

            using ZipInputStream zipStream = new ZipInputStream(File.OpenRead(filePath));

            ZipEntry entry;

            while ((entry = zipStream.GetNextEntry()) != null)
            {
                if (!string.IsNullOrEmpty(entry.Name))
                {
                    string completePath = Application.persistentDataPath + "/" + entry.Name;

                    if (!IsInsideFolder(Application.persistentDataPath, Path.GetFullPath(completePath)))
                    {
                        continue;
                    }

                    if (entry.IsDirectory)
                    {
                        Directory.CreateDirectory(completePath);
                    }
                    else if (entry.CompressedSize > 0)
                    {
                        using FileStream streamWriter = File.Create(completePath);

                        int size = 2048;

                        byte[] data = new byte[size];

                        while (true)
                        {
                            size = zipStream.Read(data, 0, data.Length);

                            if (size > 0)
                            {
                                streamWriter.Write(data, 0, size);
                            }
                            else
                            {
                                break;
                            }
                        }

                        streamWriter.Close();
                    }
                }
            }

            zipStream.Close();

            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    private static bool IsInsideFolder(string baseDir, string fullPath)
    {
        string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return fullPath.StartsWith(root, StringComparison.Ordinal);
    }
}
