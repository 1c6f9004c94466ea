/*
 * Singleton that tracks which level to load and serves the flight path points used in play.
 * LevelToLoad holds the level as a string, with -1 meaning endless and -2 the tutorial.
 * LoadPathFile reads comma-separated x,y,z path text assets from Resources into a list of point
 * arrays, plus one ring path for endless mode. SetIsRing then selects the ring or a list entry,
 * and GetPathLength and GetPosByStep read from that selection. The class also handles scene
 * changes through the loading scene, texture unloading, and pause and resume analytics calls.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

public class LevelMgr : Singleton<LevelMgr> {
    public string LevelToLoad = "1";
    /// <summary>
    /// Exposes the base Singleton's mInstance field.
    /// </summary>
    public static LevelMgr Instance
    {
        get { return LevelMgr.mInstance; }
        set { LevelMgr.mInstance = value; }
    }

    public bool IsEndlessLevel() {
        return LevelToLoad == "-1";
    }

    public bool IsTutorialLevel() {
        return LevelToLoad == "-2";
    }

    public bool IsNormalLevel() {
        // Any LevelToLoad value other than -1 or -2 counts as a normal level.
        return !IsEndlessLevel() && !IsTutorialLevel();
    }

    /// <summary>
    /// 世界地图编号
    /// </summary>
    public int CurChapter = 1;



    private static string fileDirectory = "GamePath/";
    private List<Texture> tList = new List<Texture>();

    public bool logoutEnter = false;
    void Start() {
        // The analytics resume is skipped in test mode, and the same check guards
        // OnApplicationPause.
        if (!Player.Instance.testMode) {
            DCAgent.onResume();
        }
        Application.targetFrameRate = 60;
    }

    #region 读写飞行文件

    /// <summary>
    /// Appends one line to path/name, creating the file if it is missing, so writing the same file
    /// twice adds to it instead of replacing it.
    /// </summary>
    public void CreateFile(string path, string name, string info) {
        StreamWriter sw;
        FileInfo file = new FileInfo(path + "//" + name);
        if (!file.Exists) {
            sw = file.CreateText();
        } else {
            sw = file.AppendText();
        }
        sw.WriteLine(info);
        sw.Close();
        sw.Dispose();
    }
    #endregion

    #region 飞行操作

    /// <summary>
    /// 普通层飞行坐标组
    /// </summary>
    Vector3[] mPathArray;
    Vector3[] mPathArrayRing;
    /// <summary>
    /// 飞行轨迹坐标组
    /// </summary>
    private List<Vector3[]> mPathArrayList = new List<Vector3[]>();

    /// <summary>
    /// 加载文件里的普通数据
    /// </summary>
    /// <param name="name">飞行轨迹的文件名称</param>

    public void LoadCommonFile(string name) {
        // Each line must be x,y,z parsed with the invariant culture, so a decimal point is
        // expected whatever the device locale. If the asset is missing, asset.bytes throws.
        TextAsset asset = Resources.Load(fileDirectory + name, typeof(TextAsset)) as TextAsset;
        MemoryStream ms = new MemoryStream(asset.bytes);
        StreamReader sr = null;
        try {
            sr = new StreamReader(ms);
        } catch (System.Exception e) {

            Debug.Log(e.ToString());
        }

        string s;
        List<Vector3> list = new List<Vector3>();
        while ((s = sr.ReadLine()) != null) {
            string[] v3S = s.Split(new char[] { ',' });
            list.Add(new Vector3(float.Parse(v3S[0], CultureInfo.InvariantCulture), float.Parse(v3S[1], CultureInfo.InvariantCulture), float.Parse(v3S[2], CultureInfo.InvariantCulture)));
        }
        mPathArray = new Vector3[list.Count];
        for (int i = 0; i < list.Count; i++) {
            mPathArray[i] = list[i];
        }
        // Each call appends a new array, so the order of calls in LoadPathFile sets each path's
        // index.
        mPathArrayList.Add(mPathArray);
        sr.Close();
        sr.Dispose();
        ms.Close();
        ms.Dispose();
    }

    /// <summary>
    /// 加载文件里的环绕数据
    /// </summary>
    /// <param name="name">飞行轨迹的文件名称</param>

    public void LoadSpecialFile(string name) {
        TextAsset asset = Resources.Load(fileDirectory + name, typeof(TextAsset)) as TextAsset;
        MemoryStream ms = new MemoryStream(asset.bytes);
        StreamReader sr = null;
        try {
            sr = new StreamReader(ms);
        }
        catch (System.Exception e) {

            Debug.Log(e.ToString());
        }

        string s;
        List<Vector3> list = new List<Vector3>();
        while ((s = sr.ReadLine()) != null) {
            string[] v3S = s.Split(new char[] { ',' });
            list.Add(new Vector3(float.Parse(v3S[0], CultureInfo.InvariantCulture), float.Parse(v3S[1], CultureInfo.InvariantCulture), float.Parse(v3S[2], CultureInfo.InvariantCulture)));
        }
        // Unlike LoadCommonFile, this replaces the single ring path instead of appending to the
        // list.
        mPathArrayRing = new Vector3[list.Count];
        for (int i = 0; i < list.Count; i++) {
            mPathArrayRing[i] = list[i];
        }
        sr.Close();
        sr.Dispose();
        ms.Close();
        ms.Dispose();
    }

    /// <summary>
    /// 获取迭代器，一次针对一个位置进行小于一个像素的判定，并写入文件
    /// </summary>
    public void CalcPathArray() {
        // Resamples path1 into points roughly 1 unit apart and writes them to a file named for
        // MapMaker.LevelToMake.
        Vector3[] v3s = iTweenPath.GetPath("path1");
        int len = Mathf.CeilToInt(iTween.PathLength(v3s));
        // Takes 100 samples per unit of path length. A path 12.3 long rounds up to 13, which gives
        // steps of 1/1300.
        float singleDelta = 1.0f / (len * 100);
        int index = 0;
        float t = 0f;

        List<Vector3> points = new List<Vector3>();
        points.Add(v3s[0]);

        while (t <= 1.0f) {
            t += singleDelta;
            Vector3 point = iTween.PointOnPath(v3s, t);
            float sqrDist = Vector3.SqrMagnitude((points[index] - point));
            // A sample is kept only if its distance from the last kept point is between 0.99 and
            // 1.01, so each stored point lies about one unit from the previous one.
            if (sqrDist >= 0.99f * 0.99f && sqrDist <= 1.01f * 1.01f) {
                points.Add(point);
                index += 1;
            }
        }

        mPathArray = new Vector3[points.Count];
        Debug.Log(points.Count + "<<<<<<<");
        Debug.Log(Application.persistentDataPath);
        for (int i = 0; i < points.Count; i++) {
            mPathArray[i] = points[i];
            // Points are appended line by line in x,y,z form, which matches what LoadCommonFile
            // reads.
            CreateFile(Application.persistentDataPath, "path" + MapMaker.LevelToMake + ".txt", string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", mPathArray[i].x, mPathArray[i].y, mPathArray[i].z));

        }
    }

    bool isRing;
    int pathNumber;
    public void SetIsRing(bool _ring, int _pathNumber) {
        isRing = _ring;
        pathNumber = _pathNumber;
        // Normal levels always use list entry 0, whatever number is passed in.
        if (IsNormalLevel()) {
            pathNumber = 0;
        }
    }

    /// <summary>
    /// 获取飞行轨迹坐标的长度
    /// </summary>
    /// <returns></returns>
    public int GetPathLength(int pathId = 0) {
        // A ring path overrides pathId entirely.
        if (isRing) {
            return mPathArrayRing.Length;
        }
        // A pathId of 0 means the pathNumber chosen in SetIsRing.
        if (pathId != 0) {
            return mPathArrayList[pathId].Length;
        } else {
            return mPathArrayList[pathNumber].Length;
        }
    }

    /// <summary>
    /// 根据参数获取飞行轨迹某一点的坐标
    /// </summary>
    /// <param name="step">t轴参数</param>
    /// <returns></returns>
    public Vector3 GetPosByStep(float step, int pathId = 0) {
        // Steps are clamped: a step at or below 0 gives the first point, a step at or past the
        // length gives the last, and any other step gives the point at the truncated index. With
        // 50 points, step 3.7 gives index 3 and step 60 gives index 49.
        if (isRing) {
            if (step <= 0) {
                return mPathArrayRing[0];
            } else if (step >= mPathArrayRing.Length) {
                return mPathArrayRing[mPathArrayRing.Length - 1];
            }  else {
                return mPathArrayRing[(int)step];
            }
        } else {
            if (step <= 0) {
                if (pathId != 0) {
                    return mPathArrayList[pathId][0];
                } else {
                    return mPathArrayList[pathNumber][0];
                }
            }
            if (pathId != 0) {
                if (step >= mPathArrayList[pathId].Length) {
                    return mPathArrayList[pathId][mPathArrayList[pathId].Length - 1];
                }
            } else {
                if (step >= mPathArrayList[pathNumber].Length) {
                    return mPathArrayList[pathNumber][mPathArrayList[pathNumber].Length - 1];
                }
            }
            if (pathId != 0) {
                return mPathArrayList[pathId][(int)step];
            }
            return mPathArrayList[pathNumber][(int)step];
        }
    }
    #endregion


    /// <summary>
    /// 卸载图片资源
    /// </summary>
    public void UnLoadAllResource() {
        tList.Clear();
        // Collects textures whose names contain Atlas or atlas 21 and unloads each one. It then
        // frees unreferenced assets and forces a garbage collection.
        foreach (Texture texture in Resources.FindObjectsOfTypeAll(typeof(Texture))) {
            if (texture.name.Contains("Atlas") || texture.name.Contains("atlas 21")) {
                tList.Add(texture);
            }
        }
        for (int i = 0; i < tList.Count; i++) {
            if (tList[i] != null) {

                Resources.UnloadAsset(tList[i]);
                tList[i] = null;
            }
        }
        tList.Clear();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    public void LoadLevelByLoading(string name) {
        // The loading scene reads LevelToLoad when it starts, so the value must be set before the
        // scene switch. Open dialogs are cleared afterwards.
        LevelToLoad = name;
        Application.LoadLevel("loading");
        BaseDialogMgr.INSTANCE.Clear();
    }

    public void LoadNextLevel() {
        LoadLevelByLoading(GetNextLevel() + "");
    }

    public void RestartLevel() {
        LoadLevelByLoading(LevelToLoad);
    }

    public int GetCurLevel() {
        int level = 0;
        try {
            // The level number comes from the loaded scene's name. A non-numeric name yields 0, in
            // which case GetNextLevel returns 1.
            level = int.Parse(Application.loadedLevelName);
        } catch {
        }
        return level;
    }

    public int GetNextLevel() {
        return GetCurLevel() + 1;
    }

    /// <summary>
    /// 获得该关卡的生命值上限
    /// </summary>
    /// <returns></returns>
    public int GetCurHealthLimit() {
        return 1;
    }

    public void LoadPathFile() {
        // The list is rebuilt on each call, so path indexes start at 0.
        mPathArrayList.Clear();
        if (Instance.IsEndlessLevel()) {
            // Endless mode loads three paths as indexes 0 to 2 and path00 as the ring.
            LoadCommonFile("path01");
            LoadCommonFile("path02");
            LoadCommonFile("path03");
            LoadSpecialFile("path00");
        }
        else if (Instance.IsTutorialLevel()) {
            LoadCommonFile("path01");
        }
        else if (Instance.IsNormalLevel()) {
            // Normal levels use path1N as index 0 and, if it exists, path2N as index 1. For level
            // 3 the names are path13 and path23. A missing second asset throws, and the catch
            // leaves only one path.
            LoadCommonFile("path1" + GetCurLevel());
            try {
                LoadCommonFile("path2" + GetCurLevel());
            } catch {
            }
        }
    }

    void OnApplicationQuit() {
        // Clears the network manager when the application quits.
        NetworkCommunicationMgr.INSTANCE.Clear();
    }

    void OnApplicationPause(bool pauseStatus) {
        if (!Player.Instance.testMode) {
            // Pause and resume are forwarded to the analytics agent.
            if (pauseStatus) {
                DCAgent.onPause();
            } else {
                DCAgent.onResume();
            }
        }
    }
}
