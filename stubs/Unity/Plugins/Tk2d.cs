// Stand-in for the 2D Toolkit (tk2d) plug-in: sprites, text meshes and the clip animator.
using System;
using UnityEngine;

namespace tk2dRuntime.TileMap { class Placeholder { } }

public class tk2dSprite : MonoBehaviour
{
    public Color color { get; set; } = Color.white;
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text { get; set; } = "";
    public void Commit() { }
}

public class tk2dSpriteAnimationClip
{
    public string name;
    public override string ToString() => name;
}

/// <summary>Plays clips by name. There is no clip library here: every clip runs once for ClipLength seconds of
/// scaled time, then AnimationCompleted is called.</summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
    public const float ClipLength = 0.5f;
    float left;
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    public tk2dSpriteAnimationClip CurrentClip { get; private set; }

    public void Play(string clipName)
    {
        CurrentClip = new tk2dSpriteAnimationClip { name = clipName };
        left = ClipLength;
    }

    void Update()
    {
        if (left <= 0 || (left -= Time.deltaTime) > 0) return;
        AnimationCompleted?.Invoke(this, CurrentClip);
    }
}
