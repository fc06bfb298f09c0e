/*
 * Rescales this object from the controls-scale setting on wake and on each settings-updated
 * message.
 */
using UnityEngine;

public class ControlsScaler : MonoBehaviour
{
    private void Awake()
    {
        Messenger.RegisterAll(this);

        OnSettingsUpdated();
    }

    [Messenger.Handler(Events.OnSettingsUpdated, false)]
    private void OnSettingsUpdated()
    {
        // A setting of 4 gives 0.5 + 4/8 = 1.0, and 0 gives the minimum 0.5.
        transform.localScale = Vector3.one * (0.5f + GameManager.Data.settings.controlsScale / 8f);
    }
}
