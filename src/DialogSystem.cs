/*
 * Holds the inspector-assigned dialogs, closes any open ones without animation when the active
 * scene changes, and finds a dialog by GameObject name or by exact type.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DialogSystem : ISSingleton<DialogSystem>
{
    public Dialog[] dialogs;

    void Start()
    {
        SceneManager.activeSceneChanged += OnActiveSceneChaged;
    }

    public void OnActiveSceneChaged(Scene last, Scene next)
    {
        foreach(var i in dialogs)
        {
            if (i.isActive)
                i.HideImmediatly();
        }
    }

    public Dialog GetDialog(string name)
    {
        foreach (var i in dialogs)
        {
            // The first dialog with a matching GameObject name wins; null if none matches.
            if (i.name == name)
                return i;
        }

        return null;
    }

    public T GetDialog<T>() where T : Dialog
    {
        foreach(var i in dialogs)
        {
            // Compares exact runtime types, so a subclass of T does not match; null if nothing
            // matches.
            if (i.GetType() == typeof(T))
                return (T)i;
        }

        return null;
    }
}
