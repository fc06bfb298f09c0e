using UnityEngine;

/// <summary>
/// A global singleton that survives scene loads. Lookup order: an object in the scene, then a new
/// object with the component.
/// </summary>
public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();

                if (instance == null)
                    instance = new GameObject("[Singleton: " + typeof(T) + "]").AddComponent<T>();

                DontDestroyOnLoad(instance.gameObject);
            }

            return instance;
        }
    }
}
