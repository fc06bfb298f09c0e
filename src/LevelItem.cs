/*
 * One button in the level list. Init shows the level's number when saved data exists for its id
 * and a lock otherwise. A click loads the level's scene only when unlocked. Each OnUIUpdated
 * broadcast reruns Init with the stored view and index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LevelItem : MonoBehaviour
{
    [SerializeField] Text indexText;
    [SerializeField] Image locker;

    public LevelViewData levelViewData;
    public bool isEnable {get; private set;}
    int index;

    void Awake()
    {
        Messenger.RegisterAll(this);
    }

    public void Init(LevelViewData levelViewData, int index)
    {
        // A null view leaves the item unchanged, which also covers an OnUIUpdated that arrives
        // before the first Init.
        if (levelViewData == null)
            return;

        this.levelViewData = levelViewData;
        this.index = index;

        var levelData = GameManager.Instance.data.FindLevelDataById(levelViewData.id);
        if (levelData != null)
        {
            locker.gameObject.SetActive(false);
         
            indexText.gameObject.SetActive(true);
            indexText.text = index.ToString();
        }
        else
        {
            locker.gameObject.SetActive(true);
            indexText.gameObject.SetActive(false);

        }
        // isEnable follows the same test: the level is unlocked exactly when its data is found.
        isEnable = (levelData != null);
    }

    public void OnLevelItemClicked()
    {
        if (isEnable)
        {
            // The id is set before the scene load starts.
            GameManager.Instance.currentLevelId = levelViewData.id;
            Scenes.LoadScene(levelViewData.scene);
        }
    }

    [Messenger.Handler(Events.OnUIUpdated)]
    public void OnUIUpdated()
    {
        Init(levelViewData, index);
    }
}
