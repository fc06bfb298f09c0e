/*
 * Keeps the attached Text showing the player's coin count. It registers its handler with the
 * Messenger, shows the count once in Awake, and updates it on each UI-updated message.
 */
using UnityEngine;

[RequireComponent(typeof(UnityEngine.UI.Text))]
public class CoinUpdater : MonoBehaviour
{
    private UnityEngine.UI.Text text;

    private void Awake()
    {
        Messenger.RegisterAll(this);

        text = GetComponent<UnityEngine.UI.Text>();

        OnUIUpdated();
    }

    [Messenger.Handler(Events.OnUIUpdated, false)]
    private void OnUIUpdated()
    {
        text.text = GameManager.Data.main.coins.ToString();
    }
}
