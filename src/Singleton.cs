/*
 * Lazy singleton for each MonoBehaviour type. The first read of mInstance takes the first T in the
 * scene; if there is none, it builds a GameObject with T and keeps that object across scene loads.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _mInstance;

    protected static T mInstance
    {
        get
        {
            // Unity's bool test treats a destroyed object as false, so a destroyed instance is
            // searched for again.
            if (!_mInstance)
            {
                T[] ts = FindSceneObjectsOfType(typeof(T)) as T[];
                if (ts.Length != 0)
                {
                    _mInstance = ts[0];
                }
                else
                {
                    GameObject go = new GameObject(typeof(T).Name, typeof(T));
                    _mInstance = go.GetComponent<T>();
                    DontDestroyOnLoad(go);
                }
            }
            return _mInstance;
        }
        set { _mInstance = value; }
    }

    public static T Instance
    {
        get { return mInstance; }
    }
}
