/*
 * A chest that bounces in place. When a collider enters its trigger, it records its id as opened,
 * shows the chest dialog and destroys itself. Awake hides it during a host or client session, when
 * no skin list is returned, or when its id was already opened.
 */
using UnityEngine;
using DG.Tweening;

public class Chest : MonoBehaviour
{	
	[SerializeField]
	private int id;

    [SerializeField]
    private Transform content;

	private ChestDialog chestDialog;

	private Sequence squash;

	private void Awake()
	{
		if(MyNetworkManager.instance.hostEnabled || MyNetworkManager.instance.clientEnabled)
        {
            gameObject.SetActive(false);
        }

		if(ISSingleton<GameManager>.Instance.GetAvalibleSkins() == null || GameManager.Data.IsChestWasOpened(id))
        {
            gameObject.SetActive(false);
        }

		chestDialog = ISSingleton<DialogSystem>.Instance.GetDialog<ChestDialog>();
	}

    private void Start()
    {
        content.localScale = new Vector3(1f, 1.05f, 1f);

        squash = DOTween.Sequence().Append(content.DOScale(new Vector3(1.05f, 0.95f, 1f), 0.25f).SetEase(Ease.InOutSine))
                          .Append(content.DOScale(new Vector3(1f, 1.05f, 1f), 0.25f).SetEase(Ease.InOutSine))
                          .SetLoops(-1);
    }

	private void OnDestroy()
	{
		squash.Kill();
	}

	/// <summary>
	/// Nothing filters other, so any collider that enters the trigger opens the chest.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D other)
	{
		ISSingleton<GameManager>.Instance.OpenChest(id);
		chestDialog.Show();
		Destroy(gameObject);
	}
}
