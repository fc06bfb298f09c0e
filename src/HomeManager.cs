/*
 * Home scene setup: subscribes its Handler-tagged methods through Messenger and reads several
 * singleton instances in Awake, then applies the saved music and sound volumes and shows a
 * localized greeting toast.
 */
using UnityEngine;

public class HomeManager : MonoBehaviour
{
	public Transform spawnPoint;
    public string greetingTextKey = "text_greeting";

	private void Awake()
	{
		Messenger.RegisterAll(this);

		MyIAPManager iap = MyIAPManager.Instance;
        DialogSystem dialogManager = DialogSystem.Instance;

        MyNetworkManager netwokManager = MyNetworkManager.instance;
    }

    private void Start()
    {
        Singleton<SoundManager>.Instance.globalMusicVolume = GameManager.Data.settings.music;
        Singleton<SoundManager>.Instance.globalSoundsVolume = GameManager.Data.settings.sound;
        Toast.Show(Singleton<LocalizationService>.Instance.GetTextByKey(greetingTextKey));
    }
}
