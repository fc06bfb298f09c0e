/*
 * Each time it is enabled, this dialog freezes the game and awards a random skin. It sets time
 * scale to 0, pauses Sound-category audio, unlocks and saves a random available skin, and shows
 * the skin's name and preview. Resume restores time scale 1 and resumes those sounds.
 */
using UnityEngine;

public class ChestDialog : Dialog
{
    [SerializeField] private Animation animation;

    [SerializeField] private RectTransform container;
    [SerializeField] private UnityEngine.UI.Text titleText;

    private GameObject currentCanvas;

    private void OnEnable()
    {
        Time.timeScale = 0f;
        Singleton<SoundManager>.Instance.PauseAll(AudioType.Sound);

        OpenSkin();
    }

    public void OnResumeClicked()
    {
        Time.timeScale = 1f;
        Hide();
        Singleton<SoundManager>.Instance.ResumeAll(AudioType.Sound);
    }

    public void OpenSkin()
    {
        var skins = GameManager.Instance.GetAvalibleSkins();

        // The integer Random.Range excludes its upper bound, so any index from 0 to Length-1 can
        // be picked; an empty array would throw.
        var skin = skins[Random.Range(0, skins.Length)];

        GameManager.Instance.OpenSkin(skin.id);
        GameManager.Instance.Save();

        titleText.text = skin.name;

        // Removes the previous preview so that reopening the dialog leaves only one preview in the
        // container.
        if (currentCanvas != null)
        {
            Object.Destroy(currentCanvas);
        }

        currentCanvas = Object.Instantiate(skin.preview, container, false);
        currentCanvas.transform.localPosition = Vector3.zero;

        StartCoroutine(animation.Play("ChestDialog Open", false));
    }
}
