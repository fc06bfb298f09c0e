/*
 * Shows a bouncing rewarded-ad chest only while an ad is available and the reward has reloaded.
 * Awake takes the reload time from remote settings and refreshes it on each update. Start runs an
 * endless squash tween and the polling loop that calls Activate or Deactivate. The ads-shown
 * message spawns coin particles, hides the chest and starts a reloadTime timer that sets isReady
 * again, so a later poll can show the chest.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(Collider2D))]
public class AdsChest : MonoBehaviour
{	
	[SerializeField]
    private AdsDialog adsPanel;

    [SerializeField]
    private Transform content;

    [SerializeField]
    private float reloadTime = 60;

    [SerializeField]
    private ParticleSystem coinsParticlePfb;

    /// <summary>
    /// Switched on and off together with content, so the chest cannot be hit while it is hidden.
    /// </summary>
    private new Collider2D collider;

    private bool isReady = true;

    private bool isActive;

    private float updateTime = 5;

    private Sequence squash, polling;

	private void Awake()
    {
        Messenger.RegisterAll(this);

        collider = GetComponent<Collider2D>();

        RemoteSettings.Updated += HandleRemoteUpdate;
        // Called once here so that a value RemoteSettings already holds applies at once; the
        // serialized reloadTime is the fallback.
        HandleRemoteUpdate();
    }

	private void HandleRemoteUpdate()
	{
		reloadTime = RemoteSettings.GetFloat("RewardedVideoReloadTime", reloadTime);	
	}

	private void Start()
	{
        content.localScale = new Vector3(1f, 1.05f, 1f);

        // A squash-and-stretch loop, half a second per cycle, until the chest is destroyed.
        squash = DOTween.Sequence().Append(content.DOScale(new Vector3(1.05f, 0.95f, 1f), 0.25f).SetEase(Ease.InOutSine))
                          .Append(content.DOScale(new Vector3(1f, 1.05f, 1f), 0.25f).SetEase(Ease.InOutSine))
                          .SetLoops(-1);

        // Polls every updateTime seconds (5) until destroyed. The chest shows only while the reward
        // has reloaded and an ad is available, and hides otherwise. isActive stops repeated toggling.
        polling = DOTween.Sequence().AppendCallback(() =>
        {
            if (isReady && adsPanel.IsAdsReady())
            {
                if (!isActive)
                {
                    Activate();
                }
            }
            else
            {
                if (isActive)
                {
                    Deactivate();
                }
            }
        }).AppendInterval(updateTime).SetLoops(-1);
    }

    private void OnDestroy()
    {
        RemoteSettings.Updated -= HandleRemoteUpdate;
        squash.Kill();
        polling.Kill();
    }

	[Messenger.Handler(Events.OnAdsShowed)]
	public void OnAdsShown()
	{
        Instantiate(coinsParticlePfb, content.position, Quaternion.identity, Root.transform);

        // This timer is not stored, so OnDestroy does not kill it. With the default 60 s and 5 s
        // polls, the chest returns 60 to 65 s after an ad.
        DOTween.Sequence().AppendInterval(reloadTime).AppendCallback(() =>
        {
            isReady = true;
        });

        isReady = false;
        Deactivate();
    }

    public void Activate()
    {
        isActive = true;
        content.gameObject.SetActive(true);
        collider.enabled = true;
    }

    public void Deactivate()
    {
        isActive = false;
        content.gameObject.SetActive(false);
        collider.enabled = false;
    }
}
