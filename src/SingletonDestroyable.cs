/*
 * Lazy per-type singleton base for MonoBehaviours: the first read of mInstance adopts the scene's
 * single T, or creates a new GameObject for it.
 */
using UnityEngine;

public class SingletonDestroyable<T> : MonoBehaviour where T : SingletonDestroyable<T>
{  
	static private T _mInstance;
    static bool IsShutDown = false;
	static protected SingletonDestroyable<T> mInstance
	{
		get
		{
			if (!_mInstance && !IsShutDown)
			{
				T[] ts = FindSceneObjectsOfType(typeof(T)) as T[];
				if (ts.Length != 0)
				{
					if (ts.Length == 1)
					{
						_mInstance = ts[0]; 
						_mInstance.gameObject.name = typeof(T).Name;
						return _mInstance; 
					}

					// With duplicates, all of them are destroyed and a fresh instance is created
					// below, so none of the existing objects is kept.
					Debug.LogError("You have more than one " + typeof(T).Name + " in the scene. You only need 1, it's a singleton!");
					foreach (T child in ts)
					{
						Destroy(child.gameObject);
					}
				}
                GameObject go = new GameObject(typeof(T).Name, typeof(T)); 
                _mInstance = go.GetComponent<T>();
			}

			return _mInstance;
		}

        set { _mInstance = value as T; }
	}

    void OnApplicationQuit() 
    {
        // After quit, the getter stops creating objects and returns whatever is cached.
        IsShutDown = true;
    }
}
