using UnityEngine;

// This can be usefull when expecting one manager of a class type
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;
    /// <summary>
    /// Falls back to a scene search when nothing is registered.
    /// </summary>
    public static T Instance {
        get {
            if (instance == null)
                instance = (T)FindObjectOfType(typeof(T));

            return instance;
        }
    }

    /// <summary>
    /// The first instance wins; later calls return false.
    /// </summary>
    public bool Init(T _instance)
    {
        if (instance == null)
        {
            instance = _instance;
            return true;
        }

        Debug.LogError("[Singleton] Cannot create a second instance!");
        return false;
    }
}
