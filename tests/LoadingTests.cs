/*
 * Queues level "3", opens the loading scene in a fresh temporary folder and samples the progress
 * bar once a frame until the scene changes, giving up after 100 samples. The bar must rise over at
 * least four samples before level 3 replaces the scene, leaving no Loading object and a
 * LevelConfig object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class LoadingTests
{
    [Fact]
    public void LoadingBarFillsThenTheLevelToLoadRuns()
    {
        Runner.Start(Path.Combine(Path.GetTempPath(), "loading-" + Guid.NewGuid()));
        LevelMgr.Instance.LevelToLoad = "3";
        Runner.Exec("scene loading");
        var bar = Runner.Named("progressBar").GetComponent<UISlider>();
        var seen = new List<float>();
        while (Application.loadedLevelName == "loading" && seen.Count < 100)
        {
            seen.Add(bar.value);
            Runner.Frame();
        }
        Assert.True(seen.Count > 3 && seen[seen.Count - 1] > seen[0]);
        Assert.Equal("3", Application.loadedLevelName);
        Assert.Null(Runner.Find<Loading>());
        Assert.NotNull(Runner.Named("LevelConfig"));
    }
}
