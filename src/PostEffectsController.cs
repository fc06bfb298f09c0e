/*
 * Keeps the PostEffects component enabled or disabled to match the player's postEffects setting,
 * applied once in Awake and again on each OnSettingsUpdated message.
 */
using UnityEngine;

[RequireComponent(typeof(PostEffects))]
public class PostEffectsController : MonoBehaviour
{
    #region Private fields

    PostEffects postEffects;

    #endregion

    #region Unity callbacks
    void Awake()
    {
        Messenger.RegisterAll(this);
        postEffects = GetComponent<PostEffects>();

        // This first call applies the stored setting before any message arrives.
        OnSettingsUpdated();
    }
    #endregion

    #region Private methods
    [Messenger.Handler( Events.OnSettingsUpdated )]
    void OnSettingsUpdated()
    {
        postEffects.enabled = GameManager.Data.settings.postEffects;
    }
    #endregion
}
