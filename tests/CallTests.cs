/*
 * Exercises small utilities directly: gzip packing, server time and week comparison, text file
 * reads and writes, path loading and baking through LevelMgr, and the calls forwarded to the
 * phone. The path tests need Runner.Start to set up a data folder first, and they read the game's
 * GamePath files under Resources.Root. The baking test writes into its own fresh folder, copies
 * the result among the shipped paths, and deletes that copy in a finally block so later tests
 * never see it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

// J30: the calls a caller makes.
public class CallTests
{
    /// <summary>
    /// A new GUID-named folder under the temp directory on each call keeps tests from sharing or
    /// overwriting files.
    /// </summary>
    static string NewDir() => Path.Combine(Path.GetTempPath(), "calls-" + Guid.NewGuid());

    [Fact]
    public void GzipRoundTrip()
    {
        // Two hundred copies of one phrase give very repetitive input, so packing it to under a
        // quarter of its size is a fair bound.
        byte[] data = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("小鸟排成一条链", 200)));
        byte[] packed = ZipUtil.Compress(data);
        Assert.True(packed.Length < data.Length / 4);
        Assert.Equal(data, ZipUtil.Decompress(packed));
    }

    [Fact]
    public void ServerTimeAndSameWeek()
    {
        Assert.Equal(new DateTime(2026, 12, 18, 8, 0, 0), DateUtil.ConvertServerTimeToDateTime(1797552000000L));
        // The calendar days in these asserts are a Monday and the Wednesday after it.
        Assert.True(DateUtil.isSameWeek(new DateTime(2026, 12, 14), new DateTime(2026, 12, 16)));
        // A Friday and the Monday after it fall in different weeks.
        Assert.False(DateUtil.isSameWeek(new DateTime(2026, 12, 11), new DateTime(2026, 12, 14)));
        Assert.False(DateUtil.isSameWeek(new DateTime(2026, 12, 1), new DateTime(2026, 12, 12)));
        Assert.False(DateUtil.isSameWeek(new DateTime(2026, 12, 21), new DateTime(2026, 12, 19))); // Monday after a Saturday
        // A Sunday and the following Monday count as the same week, so the boundary these asserts
        // pin lies between Saturday and Sunday; the hours of day do not matter.
        Assert.True(DateUtil.isSameWeek(new DateTime(2026, 12, 13, 1, 0, 0), new DateTime(2026, 12, 14, 23, 0, 0)));
    }

    [Fact]
    public void TextFileWriteThenRead()
    {
        string dir = NewDir();
        Directory.CreateDirectory(dir);
        string file = Path.Combine(dir, "t.txt");
        // The text holds a non-ASCII first line and an empty line, and both must come back
        // unchanged.
        FileTool.WriteTXTFile(file, "第一行\nsecond\n\nafter");
        Assert.Equal("第一行\nsecond\n\nafter", FileTool.ReadTXTFile(file));
        // A file that does not exist reads as null rather than throwing.
        Assert.Null(FileTool.ReadTXTFile(file + ".missing"));
    }

    [Fact]
    public void LevelPathQueriesClampToTheEnds()
    {
        Runner.Start(NewDir());
        Runner.Exec("scene 8");
        LevelMgr.Instance.LoadPathFile();
        string[] lines = File.ReadAllLines(Path.Combine(Resources.Root, "GamePath", "path18.txt"));
        // Parses one "x,y,z" line of the shipped path file into the point LevelMgr should return
        // for that step.
        Vector3 Point(int i) { float[] v = lines[i].Split(',').Select(float.Parse).ToArray(); return new Vector3(v[0], v[1], v[2]); }
        Assert.Equal(lines.Length, LevelMgr.Instance.GetPathLength(0));
        // A negative step clamps to the first point.
        Assert.Equal(Point(0), LevelMgr.Instance.GetPosByStep(-3f));
        // A fractional step gives the point at its whole part: 10.7 reads point 10, not point 11
        // and not a blend of the two.
        Assert.Equal(Point(10), LevelMgr.Instance.GetPosByStep(10.7f));
        // A step past the end clamps to the last point.
        Assert.Equal(Point(lines.Length - 1), LevelMgr.Instance.GetPosByStep(lines.Length + 40));
    }

    [Fact]
    public void PathBakerWritesPointsOneUnitApart()
    {
        string dir = NewDir();
        Runner.Start(dir);
        var go = new GameObject("path");
        // The object stays inactive while the path's name and nodes are set, so that code run on
        // enabling sees the finished path.
        go.SetActive(false);
        var path = go.AddComponent<iTweenPath>();
        path.pathName = "path1";
        // The two legs, (0,0)→(40,30) and (40,30)→(80,0), are 50 units each, so about 100 points
        // one unit apart are expected; more than 90 leaves room for the curve.
        path.nodes.AddRange(new[] { new Vector3(0, 0, 0), new Vector3(40, 30, 0), new Vector3(80, 0, 0) });
        go.SetActive(true);
        // This level number picks the output file name, path77.txt.
        MapMaker.LevelToMake = 77;
        LevelMgr.Instance.CalcPathArray();
        var points = File.ReadAllLines(Path.Combine(dir, "path77.txt"))
            .Select(l => l.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray()).ToArray();
        Assert.True(points.Length > 90);
        for (int i = 1; i < points.Length; i++)
            Assert.InRange(Math.Sqrt(Math.Pow(points[i][0] - points[i - 1][0], 2) + Math.Pow(points[i][1] - points[i - 1][1], 2)), 0.9, 1.1);
        // Put among the game's paths, the file reads back the same on a phone whose locale writes 0,5.
        string shipped = Path.Combine(Resources.Root, "GamePath", "path77.txt");
        File.Copy(Path.Combine(dir, "path77.txt"), shipped, true);
        var culture = CultureInfo.CurrentCulture;
        try
        {
            // German formatting uses a comma as the decimal separator, so the reload must not
            // depend on the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            LevelMgr.Instance.LoadCommonFile("path77");
        }
        finally { CultureInfo.CurrentCulture = culture; File.Delete(shipped); }
        for (int i = 0; i < points.Length; i++) Assert.Equal(new Vector3(points[i][0], points[i][1], points[i][2]), LevelMgr.Instance.GetPosByStep(i));
    }

    [Fact]
    public void AndroidCallsReachThePhone()
    {
        AndroidUtil.EndGame(5);
        FileTool.GifConvertPNG("/sdcard/a.gif");
        AndroidUtil.Quit();
        // Phone.Calls records each forwarded call as a class or object path, a method name and its
        // arguments.
        Assert.Contains("com.unity3d.player.UnityPlayer.currentActivity.endGame(5)", Phone.Calls);
        Assert.Contains("com.lanvevan.zuma.FileUtil.gifConvertPng(/sdcard/a.gif)", Phone.Calls);
        Assert.Contains("com.unity3d.player.UnityPlayer.currentActivity.quit()", Phone.Calls);
    }
}
