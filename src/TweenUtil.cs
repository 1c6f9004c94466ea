/*
 * Helpers that replace a tweener on a GameObject with a freshly configured NGUI tween and
 * optionally attach a finish callback.
 */
using UnityEngine;

/**
 * Tween tool 
 * */
public class TweenUtil
{

	public TweenUtil()
	{
	}

	public static TweenPosition AddTweenPosition(GameObject gameObj, Vector3 _from, Vector3 _to, float time, EventDelegate.Callback callback = null){
		TweenPosition tp = gameObj.GetComponent<TweenPosition>();

		if(tp != null){
			// Destroy is deferred to the end of the frame, so the old component briefly coexists
			// with the new one added below.
			GameObject.Destroy(tp);
		}

		tp = gameObj.AddComponent<TweenPosition>();
		// Unlike the rotation and scale helpers, style is left at the tweener's default.
		tp.duration = time;
		tp.from = _from;
		tp.to = _to;

		if (callback != null){
			tp.AddOnFinished(callback);
		}

		return tp;
	}

	public	static	TweenRotation	AddTweenRotation(GameObject gameObj, Vector3 _from, Vector3 _to, float time, EventDelegate.Callback callback){
		TweenRotation tp = gameObj.GetComponent<TweenRotation>();

		if(tp != null){
			GameObject.Destroy(tp);
		}

		tp = gameObj.AddComponent<TweenRotation>();
		tp.from = _from;
		tp.to = _to;
		tp.style = UITweener.Style.Once;
		tp.duration = time;
		
		if (callback != null){
			tp.AddOnFinished(callback);
		}
		
		return tp;
	}

	public static TweenScale AddTweenScale(GameObject gameObj, Vector3 _from, Vector3 _to, float time, EventDelegate.Callback callback)
	{
		// Defaults to replacing any existing TweenScale.
		return AddTweenScale(gameObj, _from, _to, time, callback, true);
	}

	public	static	TweenScale	AddTweenScale(GameObject gameObj, Vector3 _from, Vector3 _to, float time, EventDelegate.Callback callback, bool DestoryAlreadyTweenScale)
	{
		TweenScale tp = gameObj.GetComponent<TweenScale>();

		// With the flag false, the old TweenScale stays and a second one is added, so the object
		// ends up with two.
		if(tp != null && DestoryAlreadyTweenScale){
			GameObject.Destroy(tp);
		}

		tp = gameObj.AddComponent<TweenScale>();
		tp.from = _from;
		tp.to = _to;
		tp.style = UITweener.Style.Once;
		tp.duration = time;
		
		if (callback != null){
			tp.AddOnFinished(callback);
		}
		
		return tp;
	}
}
