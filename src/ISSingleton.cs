/*
 * Gives each component type T one shared instance, created lazily on the first read of Instance.
 * The getter first searches loaded objects for T. If none is found, it instantiates a prefab
 * loaded from Resources under T's full type name, or builds an empty GameObject with T added when
 * no such prefab exists. It then keeps that object across scene loads, renames it and calls Init.
 */
using UnityEngine;

public abstract class ISSingleton<T> : MonoBehaviour where T : ISSingleton<T> 
{
	private static T _instance;

	public static T Instance 
	{
		get 
		{
			if( _instance == null ) 
			{
				_instance = (T) FindObjectOfType( typeof( T ) );
				// With duplicates present, the error is logged and the first found object is
				// returned without Init being called.
				if(FindObjectsOfType( typeof( T ) ).Length > 1) 
				{
					Debug.LogError( "[Singleton] Something went really wrong  - there should never be more than 1 singleton! Reopening the scene might fix it." );
					return _instance;
				}

				if( _instance == null )
				{
					GameObject gameObject = null;
					GameObject instance = null;

					gameObject = (GameObject) Resources.Load( typeof( T ).ToString(), typeof( GameObject ));
					if( gameObject != null )
					{
						instance = Instantiate( gameObject );
						_instance = instance.GetComponent<T>();
					}
					else
					{
						instance = new GameObject();
						_instance = instance.AddComponent<T>();
					}

					DontDestroyOnLoad( instance );
					instance.name = "[IS: " + typeof( T ) + "]";
					
					// Init runs only for an instance created here; one found already in the scene
					// is returned without it.
					_instance.Init();
                }
				else 
				{
					Debug.Log( "[Singleton] Using instance already created: " + _instance.gameObject.name );
				}
			}

			return _instance;
		}
	}

	protected virtual void Init(){} 
}
