/// <summary>
/// Names of game events, from shown ads to an activated help.
/// </summary>
public enum Events
{
    OnAdsShowed,
    OnUIUpdated,
    OnSettingsUpdated,
    OnPlayerDied,
    OnPlayerRespawned,
    OnLevelEnded,
    OnCoinCollected,
    OnEnemyDied,
    OnPlayerSkinSelected,
    OnHelpActivated
}
