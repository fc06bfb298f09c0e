/*
 * On each completed purchase, finds the skin with that purchase id, makes it the current skin,
 * unlocks it and saves. Ids that match no skin are ignored.
 */
using UnityEngine;

public class IAPListener : MonoBehaviour
{

    private void Awake()
    {
        MyIAPManager.Instance.PurchaseCompleted += PurchaseCompleted;
    }

    private void PurchaseCompleted(string purchaseId)
    {
        var skinViewData = GameManager.Instance.FindSkinViewDataByPurchaseId(purchaseId);
        if (skinViewData == null)
            return;

        GameManager.Instance.data.main.skinId = skinViewData.id;
        GameManager.Instance.OpenSkin(skinViewData.id);
        GameManager.Instance.Save();
    }
}
