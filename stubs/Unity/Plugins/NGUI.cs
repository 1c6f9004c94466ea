// Stand-in for the NGUI UI plug-in: widgets, buttons and event delegates, grids and scroll views, anchors, tweens.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int width { get; set; } = 100;
    public int height { get; set; } = 100;
    public int depth { get; set; }
    public Color color { get; set; } = Color.white;
}

public class UILabel : UIWidget
{
    public string text { get; set; } = "";
}

public class UITexture : UIWidget
{
    public Texture mainTexture { get; set; }
}

public class UISpriteData { public string name; }

/// <summary>A sprite atlas: only the list of its sprites' names. Loadable by Resources.Load.</summary>
public class UIAtlas : Object
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();
}

public class UISprite : UIWidget
{
    UIAtlas _atlas;
    public string spriteName { get; set; }
    public float fillAmount { get; set; } = 1;
    /// <summary>A sprite placed without an atlas gets one holding just its current sprite.</summary>
    public UIAtlas atlas
    {
        get { return _atlas ?? (_atlas = new UIAtlas { spriteList = { new UISpriteData { name = spriteName } } }); }
        set { _atlas = value; }
    }
}

/// <summary>Cycles the sprite on its object through its atlas's sprites (unscaled time).</summary>
public class UISpriteAnimation : MonoBehaviour
{
    public int framesPerSecond = 30;
    public bool loop = true;
    float time;

    void Update()
    {
        var sprite = GetComponent<UISprite>();
        if (sprite == null || framesPerSecond <= 0 || sprite.atlas.spriteList.Count == 0) return;
        var frames = sprite.atlas.spriteList;
        int i = (int)((time += Time.unscaledDeltaTime) * framesPerSecond);
        if (i >= frames.Count && !loop) { enabled = false; return; }
        sprite.spriteName = frames[i % frames.Count].name;
    }
}

public class UIProgressBar : MonoBehaviour
{
    float _value;
    /// <summary>Kept within 0..1.</summary>
    public float value { get { return _value; } set { _value = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar { }

public class UIInput : MonoBehaviour
{
    UILabel _label;
    public UILabel label
    {
        get { return _label ?? (_label = GetComponentInChildren<UILabel>(true) ?? gameObject.AddComponent<UILabel>()); }
        set { _label = value; }
    }
}

public class EventDelegate
{
    public delegate void Callback();
    readonly MonoBehaviour target;
    readonly string method;
    readonly object[] parameters;

    /// <summary>The parameters are the values the inspector gives the method.</summary>
    public EventDelegate(MonoBehaviour target, string methodName, params object[] parameters) { this.target = target; method = methodName; this.parameters = parameters; }

    /// <summary>Calls the target's method of that name with the parameters.</summary>
    public void Execute() { if (target) Messages.Call(target, method, parameters); }
    internal EventDelegate Copy(Dictionary<Object, Object> map) =>
        new EventDelegate(!ReferenceEquals(target, null) && map.TryGetValue(target, out var n) ? (MonoBehaviour)n : target, method, parameters);
    public static void Execute(List<EventDelegate> list) { if (list != null) foreach (var d in list.ToList()) d.Execute(); }
}

/// <summary>Runs its onClick delegates when the NGUI "OnClick" message reaches its object.</summary>
public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public GameObject tweenTarget;
    void OnClick() => EventDelegate.Execute(onClick);
}

/// <summary>Lays out its active children in a row (or column), cellWidth (cellHeight) apart, sorted by name.</summary>
public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public Arrangement arrangement;
    public float cellWidth = 200, cellHeight = 200;
    public bool repositionNow;

    void Update() { if (repositionNow) Reposition(); }

    public void Reposition()
    {
        repositionNow = false;
        int i = 0;
        foreach (var t in Children(transform))
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * i, 0, z) : new Vector3(0, -cellHeight * i, z);
            i++;
        }
    }

    internal static List<Transform> Children(Transform parent) =>
        parent.Cast<Transform>().Where(c => c.gameObject.activeSelf && !c.gameObject.pendingDestroy).OrderBy(c => c.name, System.StringComparer.Ordinal).ToList();
}

public class UIPanel : MonoBehaviour
{
    /// <summary>Centre x, y and size z, w; the whole screen unless set.</summary>
    public Vector4 clipRange = new Vector4(0, 0, Screen.width, Screen.height);
    public Vector2 clipOffset;
    public void Refresh() { }
}

public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();
    public OnDragNotification onDragFinished;
    /// <summary>Scroll position, 0..1 on each axis (0 = first child, 1 = last).</summary>
    internal Vector2 dragAmount;
    public void SetDragAmount(float x, float y, bool updateScrollbars) => dragAmount = new Vector2(Mathf.Clamp01(x), Mathf.Clamp01(y));

    /// <summary>A finger drag scrolls the content (its grid's cells follow the finger); on release onDragFinished
    /// is called, or else the centring children recentre.</summary>
    void OnDrag(DragGesture g)
    {
        var grid = GetComponentInChildren<UIGrid>();
        int n = grid == null ? 0 : UIGrid.Children(grid.transform).Count - 1;
        if (g.Phase == ContinuousGesturePhase.Ended)
        {
            if (onDragFinished != null) onDragFinished();
            else foreach (var c in GetComponentsInChildren<UICenterOnChild>()) c.Recenter();
        }
        else if (n > 0) SetDragAmount(dragAmount.x - g.DeltaMove.x / (grid.cellWidth * n), dragAmount.y + g.DeltaMove.y / (grid.cellHeight * n), false);
    }
}

public class UIDragScrollView : MonoBehaviour { }

public class UICenterOnChild : MonoBehaviour
{
    public EventDelegate.Callback onFinished;
    public GameObject centeredObject { get; private set; }

    /// <summary>Centres on the child (in the grid's order) that the enclosing scroll view's drag amount points at,
    /// then calls onFinished.</summary>
    public void Recenter()
    {
        var children = UIGrid.Children(transform);
        if (children.Count == 0) return;
        UIScrollView view = null;
        for (var t = transform; t != null && view == null; t = t.parent) view = t.GetComponent<UIScrollView>();
        var grid = GetComponent<UIGrid>();
        float amount = view == null ? 0 : grid != null && grid.arrangement == UIGrid.Arrangement.Vertical ? view.dragAmount.y : view.dragAmount.x;
        centeredObject = children[Mathf.Clamp(Mathf.RoundToInt(amount * (children.Count - 1)), 0, children.Count - 1)].gameObject;
        onFinished?.Invoke();
    }
}

public class UIRoot : MonoBehaviour
{
    public enum Scaling { PixelPerfect, FixedSize }
    public Scaling scalingStyle;
}

public class UIAnchor : MonoBehaviour
{
    public enum Side { Center, Top, Bottom }
    public GameObject container;
    public Side side;
    public Vector2 relativeOffset, pixelOffset;
}

public static class NGUITools
{
    public static float soundVolume { get; set; } = 1;
}

/// <summary>Plays from→to over duration in unscaled time once enabled (backwards after Play(false)); at the end
/// of a Once tween it disables itself and calls its onFinished callbacks.</summary>
public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }
    public Style style;
    public float duration = 1;
    EventDelegate.Callback onFinished;
    float factor;
    int direction = 1;

    public void AddOnFinished(EventDelegate.Callback callback) => onFinished += callback;
    public void Play() => Play(true);
    public void Play(bool forward)
    {
        direction = forward ? 1 : -1;
        enabled = true;
    }

    void OnEnable() => factor = direction > 0 ? 0 : 1;

    void Update()
    {
        factor += direction * (duration > 0 ? Time.unscaledDeltaTime / duration : 1);
        bool done = false;
        if (factor > 1 || factor < 0)
        {
            if (style == Style.Loop) factor -= direction;
            else if (style == Style.PingPong) { factor = factor > 1 ? 2 - factor : -factor; direction = -direction; }
            else done = true;
        }
        Sample(Mathf.Clamp01(factor));
        if (!done) return;
        enabled = false;
        onFinished?.Invoke();
    }

    protected abstract void Sample(float t);
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void Sample(float t) => transform.localPosition = Vector3.LerpUnclamped(from, to, t);
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;
    protected override void Sample(float t)
    {
        Vector3 e = Vector3.LerpUnclamped(from, to, t);
        transform.localRotation = Quaternion.Euler(e.x, e.y, e.z);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void Sample(float t) => transform.localScale = Vector3.LerpUnclamped(from, to, t);
}
