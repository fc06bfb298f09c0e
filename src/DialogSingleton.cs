/*
 * Gives a Dialog on a singleton object static access. Init caches the Dialog that RequireComponent
 * guarantees, and each static member forwards to it through Instance, so the singleton must exist
 * first.
 */
using UnityEngine;


[RequireComponent(typeof(Dialog))]
public class DialogSingleton<T> : ISSingleton<T> where T : DialogSingleton<T>
{
    private Dialog dialog;
    public static bool isActive
    {
        get
        {
            return Instance.dialog.isActive;
        }
    }
    protected override void Init()
    {
        dialog = this.GetRequiredComponent<Dialog>();
    }

    public static void Show()
    {
        Instance.dialog.Show();
    }
    public static void Hide()
    {
        Instance.dialog.Hide();
    }
    public static void HideImmediatly()
    {
        Instance.dialog.HideImmediatly();
    }
}
