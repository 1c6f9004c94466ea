// Stand-in for the FingerGestures input plug-in: gesture events, detectors, and the host's touch entry points.
using System.Linq;
using System.Reflection;
using UnityEngine;

public enum ContinuousGesturePhase { None, Started, Updated, Ended }

public class FingerEvent
{
    public GameObject Selection;
    public Vector2 Position;
}

public class Gesture
{
    public GameObject Selection;
    public Vector2 Position;
    public float ElapsedTime;
}

public class TapGesture : Gesture { }
public class SwipeGesture : Gesture { }

public class DragGesture : Gesture
{
    public ContinuousGesturePhase Phase;
    public Vector2 DeltaMove, TotalMove;
}

public class PinchGesture : Gesture
{
    public float Delta;
    public FingerGestures.FingerList Fingers;
}

/// <summary>Disabled, its object gets no OnFingerUp.</summary>
public class FingerUpDetector : MonoBehaviour { }
/// <summary>Disabled, its object gets no OnFingerDown.</summary>
public class FingerDownDetector : MonoBehaviour { }

public class ScreenRaycaster : MonoBehaviour
{
    public Camera[] Cameras;
}

/// <summary>Disabled, it stops all gesture input. The static Simulate* methods are the host's touch screen: each sends
/// the gesture message to every active object whose enabled scripts handle it (by the parameter's type).</summary>
public class FingerGestures : MonoBehaviour
{
    /// <summary>The fingers on the screen now.</summary>
    public class FingerList
    {
        public int Count => touching;
    }

    static int touching;
    static readonly FingerList fingers = new FingerList();

    public static void SimulateDown(Vector2 pos, GameObject selection)
    {
        touching++;
        Send("OnFingerDown", new FingerEvent { Selection = selection, Position = pos });
    }

    public static void SimulateUp(Vector2 pos, GameObject selection)
    {
        touching = Mathf.Max(0, touching - 1);
        Send("OnFingerUp", new FingerEvent { Selection = selection, Position = pos });
    }

    public static void SimulateTap(Vector2 pos, GameObject selection) => Send("OnTap", new TapGesture { Selection = selection, Position = pos });

    /// <summary>A drag from pos by delta: Started and Updated now, Ended at the start of the next frame, so the
    /// drag takes one frame.</summary>
    public static void SimulateDrag(Vector2 pos, Vector2 delta)
    {
        float start = Time.realtimeSinceStartup;
        Send("OnDrag", new DragGesture { Phase = ContinuousGesturePhase.Started, Position = pos });
        Send("OnDrag", new DragGesture { Phase = ContinuousGesturePhase.Updated, Position = pos + delta, DeltaMove = delta, TotalMove = delta, ElapsedTime = Time.unscaledDeltaTime });
        Engine.Post(() => Send("OnDrag", new DragGesture { Phase = ContinuousGesturePhase.Ended, Position = pos + delta, TotalMove = delta, ElapsedTime = Time.realtimeSinceStartup - start }));
    }

    /// <summary>Two fingers pinch by delta (positive = apart) and lift.</summary>
    public static void SimulatePinch(float delta)
    {
        touching += 2;
        Send("OnPinch", new PinchGesture { Delta = delta, Fingers = fingers, Position = new Vector2(Screen.width / 2f, Screen.height / 2f) });
        touching -= 2;
    }

    static void Send(string message, object e)
    {
        if (Engine.AllObjects(true).SelectMany(g => g.GetComponents<FingerGestures>()).Any(f => !f.enabled)) return;
        foreach (var go in Engine.AllObjects(false))
        {
            if (message == "OnFingerUp" && go.GetComponents<FingerUpDetector>().Any(d => !d.enabled)) continue;
            if (message == "OnFingerDown" && go.GetComponents<FingerDownDetector>().Any(d => !d.enabled)) continue;
            foreach (var b in go.GetComponents<MonoBehaviour>())
            {
                var m = Messages.Methods(b.GetType(), message).FirstOrDefault(x => x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(e));
                if (m == null || !b.isActiveAndEnabled) continue;
                try { m.Invoke(b, new[] { e }); }
                catch (TargetInvocationException x) { Debug.LogException(x.InnerException); }
            }
        }
    }
}
