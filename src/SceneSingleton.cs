/*
 * Holds one instance per type that a subclass assigns itself, as SceneEffects does in Awake, and
 * clears it on destroy. Unlike ISSingleton it never searches or creates, so sceneInstance stays
 * null until a subclass sets it.
 */
using UnityEngine;

public class SceneSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T instance;

	public static T sceneInstance
	{
		get { return instance; }
	}

    protected void OnDestroy()
    {
        instance = null;
    }
}
