/*
 * Supplies one shared parent transform for spawned objects. The first read finds a Root in the
 * scene or creates a GameObject named "Root" with one, then caches its transform. OnDestroy clears
 * the cache, so the next read finds or builds a fresh Root.
 */
using UnityEngine;

public class Root : MonoBehaviour
{
    static Transform _transform;

    public static Transform transform
    {
        get
        {
            if( _transform == null )
            {
                Root current = FindObjectOfType<Root>();
                if( current == null )
                {
                    GameObject newGameObject = new GameObject( "Root" );
                    newGameObject.AddComponent<Root>();

                    _transform = newGameObject.transform;
                }
                else
                {
                    _transform = current.gameObject.transform;
                }
            }
            return _transform;
        }
    }

    void OnDestroy()
    {
        _transform = null;
    }
}
