/*
 * Skin shop. A snap scroll of SkinPreview items drives the name, premium badge, and select or buy
 * buttons for the skin in focus, and a chest can be bought for coins at a price read from remote
 * settings. Store purchases finish asynchronously through PurchaseCompleted, which unlocks,
 * selects and saves the skin. lastId is an index into GameManager's skins list, not a skin id.
 * objectLast must be set by OnSnapChanged before any UI update runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class SkinsDialog : Dialog
{
    [SerializeField] Text skinNameText;
    [SerializeField] Text chestPriceText;
    [SerializeField] Text buyButtonText;

    [SerializeField] GameObject chestGroup;
    [SerializeField] GameObject premiumPanel;
    [SerializeField] GameObject selectButton;
    [SerializeField] GameObject buyButton;
    GameObject objectLast;

    [SerializeField] SnapScrollRect snapScrollRect;
    FloatingPanel floatingPanel;
    ChestDialog chestDialog;

    /// <summary>
    /// Position in the skins list, copied from the snap index.
    /// </summary>
    [SerializeField] int lastId;
    [SerializeField] int chestPrice = 500;

    void Awake()
    {
        Messenger.RegisterAll(this);
        OnShow += OnDialogShow;
        chestDialog = DialogSystem.Instance.GetDialog<ChestDialog>();
        RemoteSettings.Updated += HandleRemoteUpdate;
        // Called once directly so the price text is set before any remote update arrives.
        HandleRemoteUpdate();

        MyIAPManager.Instance.PurchaseCompleted += PurchaseCompleted;
    }

    void PurchaseCompleted(string purchaseId)
    {
        var skinViewData = GameManager.Instance.FindSkinViewDataByPurchaseId(purchaseId);

        // Purchases that match no skin are ignored.
        if (skinViewData == null)
            return;

        GameManager.Instance.data.main.skinId = skinViewData.id;
        GameManager.Instance.OpenSkin(skinViewData.id);
        GameManager.Instance.Save();
        Messenger.Invoke(Events.OnUIUpdated);
        Messenger.Invoke(Events.OnPlayerSkinSelected);
    }

    void HandleRemoteUpdate()
    {
        // GetInt falls back to the current price when the key is absent, so the inspector value,
        // 500 by default, stays.
        chestPrice = RemoteSettings.GetInt("ChestPrice", chestPrice);
        chestPriceText.text = string.Empty + chestPrice;
    }

    public void OnSnapChanged(int index, GameObject obj)
    {
        lastId = index;
        objectLast = obj;
        UpdateUI(objectLast.GetComponent<SkinPreview>());
    }

    void OnDialogShow()
    {
        StartCoroutine("SetElement");
    }

    IEnumerator SetElement()
    {
        // The snap to the equipped skin waits until the end of the second frame after Show.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        snapScrollRect.SetElement(SkinIdToIndex(GameManager.Data.main.skinId));
    }

    int SkinIdToIndex(int skinId)
    {
        int index = 0;
        foreach (var i in GameManager.Instance.skins)
        {
            if (i.id == skinId)
                return index;

            index++;
        }

        // Returns -1 when the skin is not in the list; SetElement receives it unchanged.
        return -1;
    }

    [Messenger.Handler(Events.OnUIUpdated)]
    void OnUIUpdated()
    {
        UpdateUI(objectLast.GetComponent<SkinPreview>());
    }

    private void UpdateUI(SkinPreview skinPreview)
    {
        // The chest group shows whenever the available-skins call returns an array, even an empty
        // one.
        chestGroup.SetActive(GameManager.Instance.GetAvalibleSkins() != null);

        skinNameText.text = skinPreview.skinViewData.name;

        premiumPanel.SetActive(skinPreview.skinViewData.premium);

        // For an owned skin, select appears unless it is already the equipped skin, and buy hides.
        if (GameManager.Data.FindSkinDataById(skinPreview.skinViewData.id) != null)
        {
            if (skinPreview.skinViewData.id == GameManager.Instance.data.main.skinId)
                selectButton.SetActive(false);
            else
                selectButton.SetActive(true);

            buyButton.SetActive(false);
        }
        else
        {
            selectButton.SetActive(false);
            
            // Without a store controller, the buy button keeps whatever state it had.
            if(MyIAPManager.Instance.GetStoreController() != null)
            {
                buyButton.SetActive(true);
                buyButtonText.text = MyIAPManager.Instance.GetStoreController().products.WithID(skinPreview.skinViewData.parchaseId).metadata.localizedPriceString;
            }
        }
    }

    public void OnSelectClicked()
    {
        // lastId indexes the list, matching the snap position.
        var skinViewData = GameManager.Instance.skins[lastId];

        GameManager.Instance.data.main.skinId = skinViewData.id;
        GameManager.Instance.Save();
        UpdateUI(objectLast.GetComponent<SkinPreview>());
        Messenger.Invoke(Events.OnPlayerSkinSelected);
        MyAnalytics.CustomEvent("Main/SkinSelected", new Dictionary<string, object> {
            {"skin_id", skinViewData.id }
        });
    }

    public void OnBuySkinClicked()
    {
        var skinViewData = GameManager.Instance.skins[lastId];
        // Only starts the purchase; the result arrives in PurchaseCompleted.
        MyIAPManager.Instance.BuyProduct(skinViewData.parchaseId);
    }

    public void OnBuyChestClicked()
    {
        // Nothing happens if TryBuy fails.
        if (GameManager.Data.TryBuy(chestPrice))
        {
            var skinViewDataAvalibles = GameManager.Instance.GetAvalibleSkins();
            var skinViewData = skinViewDataAvalibles[Random.Range(0, skinViewDataAvalibles.Length)];

            // On success the shop hides and the chest dialog opens, then OnUIUpdated is broadcast
            // and this dialog's own buttons are refreshed.
            Hide();
            chestDialog.Show();
            Messenger.Invoke(Events.OnUIUpdated);
            UpdateUI(objectLast.GetComponent<SkinPreview>());
        }
    }
}
