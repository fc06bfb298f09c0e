/*
 * Shows the saved coin count in a TextMesh, set in Awake and again on every OnUIUpdated broadcast.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class MeshCoinUpdater : MonoBehaviour
{
    TextMesh text;
    void Awake()
    {
        Messenger.RegisterAll(this);
        text = GetComponent<TextMesh>();
        // Must follow GetComponent, which fills text.
        OnUIUpdated();
    }

    [Messenger.Handler(Events.OnUIUpdated)]
    void OnUIUpdated()
    {
        text.text = GameManager.Data.main.coins.ToString();
    }

}
