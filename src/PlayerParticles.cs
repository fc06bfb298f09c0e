/*
 * Plays the player's particle effects: blood on death and trails on jumps and landings. Awake
 * caches the sibling PlayerHealth and Player components, which RequireComponent keeps present.
 * Start then subscribes to their death and state-change events, so the lookups are always done
 * before any event can arrive. The blood effect goes through the scene-wide SceneEffects instance,
 * while the trails use the particle systems assigned on this object.
 */
using UnityEngine;

/// <summary>
/// Ăôĺĺęňű äë˙ čăđîęŕ
/// </summary>
[RequireComponent(typeof(PlayerHealth))]
[RequireComponent(typeof(Player))]
public class PlayerParticles : MonoBehaviour
{
    #region Public properties

    #endregion

    #region Serialized fields

    /// <summary>
    /// Ńëĺä ńęîëüćĺíčή ďî ńňĺíĺ
    /// </summary>
    [SerializeField]
    ParticleSystem wallParticle;

    /// <summary>
    /// Ńëĺä îň ďđűćęŕ ń ďîâĺđőíîńňč
    /// </summary>
    [SerializeField]
    ParticleSystem airParticle;

    /// <summary>
    /// Ńëĺä îň ďđűćęŕ ń çĺěëč
    /// </summary>
    [SerializeField]
    ParticleSystem groundParticle;

    #endregion

    #region Private fields

    PlayerHealth playerHealth;

    Player player;

    #endregion

    void Awake()
    {
        playerHealth = GetComponent<PlayerHealth>();
        player = GetComponent<Player>();
    }

    void Start()
    {
        playerHealth.OnDie += OnDie;
        player.onStateChanged += OnStateChanged;
    }

    /// <summary>
    /// Ęđîâü
    /// </summary>
    void OnDie()
    {
        // This relies on a SceneEffects in the scene having run its Awake, which is what assigns
        // sceneInstance.
        SceneSingleton<SceneEffects>.sceneInstance.PlayBlood(transform.position);
    }

    /// <summary>
    /// Ńëĺä ďđč ďđűćęĺ
    /// </summary>
    void OnStateChanged(PlayerState last, PlayerState next)
    {
        switch (next)
        {
            case PlayerState.Standing:
                // Landing dust plays only on Falling to Standing; a change from any other state
                // into Standing plays nothing.
                if (groundParticle != null && last == PlayerState.Falling)
                {
                    groundParticle.Play();
                }
                break;
            // Every trail is null-checked, so a prefab may leave any of them unassigned; states
            // not listed here play nothing.
            case PlayerState.Jumping:
                if (airParticle != null)
                {
                    airParticle.Play();
                }
                break;
            case PlayerState.WallJumping:
                if (wallParticle != null)
                {
                    wallParticle.Play();
                }
                break;
            // A second jump reuses the same air trail as the first jump.
            case PlayerState.SecondJumping:
                if (airParticle != null)
                {
                    airParticle.Play();
                }
                break;
        }
    }
}
