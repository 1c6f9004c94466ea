using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>The scene table: engine scenes are not written, so each scene the code loads is built here from the
/// objects the code expects in it (root components, objects it finds by path or tag) and the fewest inspector
/// values a job needs. Component types are named, so a scene holds what the build has so far.</summary>
public static partial class Scenes
{
    public const string First = "login";
    static readonly List<GameObject> built = new List<GameObject>();

    static readonly Dictionary<string, Action> table = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase)
    {
        ["login"] = Login,
        ["loading"] = Loading,
        ["mainScene"] = MainScene,
        ["CannonListSence"] = CannonList,
    };

    public static bool Build(string name)
    {
        Action recipe;
        if (int.TryParse(name, out int level)) recipe = () => Level(level);
        else if (!table.TryGetValue(name, out recipe)) return false;
        built.Clear();
        recipe();
        foreach (var root in built.ToList()) root.SetActive(true);
        return true;
    }

    /// <summary>Prefabs named in Resources.Load("Prefabs/X"); null leaves it to a new object carrying X.</summary>
    public static GameObject Prefab(string name) => prefabs.TryGetValue(name, out var make) ? make() : null;

    static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>
    {
        ["LevelCommonObj"] = LevelCommonObj,
        ["GoldShop"] = LevelGoldShop,
    };

    static void Loading()
    {
        Obj("UIRoot/Camera", "Camera", "LoadingBackground");
        Obj("UIRoot/Camera/Panel/Loading", "Loading");
        Obj("UIRoot/Camera/Panel/Loading/progressBar", "UISlider");
    }

    /// <summary>The object at that path (made where missing), carrying the named components that the build has.</summary>
    static GameObject Obj(string path, params string[] components)
    {
        Transform parent = null;
        GameObject go = null;
        foreach (var part in path.Split('/'))
        {
            var t = parent == null ? built.FirstOrDefault(r => r.name == part)?.transform : parent.Find(part);
            if (t == null)
            {
                go = new GameObject(part);
                if (parent == null) { go.SetActive(false); built.Add(go); }
                else go.transform.SetParent(parent, false);
                t = go.transform;
            }
            parent = t;
        }
        go = parent.gameObject;
        foreach (var name in components)
        {
            var type = TypeOf(name);
            if (type != null && go.GetComponent(type) == null) go.AddComponent(type);
        }
        return go;
    }

    static Type TypeOf(string name) =>
        new[] { typeof(Player).Assembly, typeof(GameObject).Assembly }.Select(a => a.GetType(name) ?? a.GetType("UnityEngine." + name)).FirstOrDefault(t => t != null);
}
