/*
 * Activates or deactivates its own GameObject from the skinEffects setting, once at Start and
 * again on each OnSettingsUpdated message.
 */
using UnityEngine;
using DG.Tweening;
using CnControls;

public class SkinEffects : MonoBehaviour
{
    #region Unity callbacks
    void Awake()
    {
        Messenger.RegisterAll(this);
    }

    void Start()
    {
        OnSettingsUpdated();
    }
    #endregion

    #region Private methods
    [Messenger.Handler(Events.OnSettingsUpdated, true)]
    void OnSettingsUpdated()
    {
        gameObject.SetActive(GameManager.Data.settings.skinEffects);
    }
    #endregion
}
