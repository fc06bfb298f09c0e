/*
 * Settings panel that copies the saved settings into its controls when shown and writes each
 * change back, saving when the object is deactivated. Music and sound volumes apply to the
 * SoundManager at once. Controls scale, post effects and skin effects broadcast OnSettingsUpdated
 * so listeners reapply them.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsDialog : Dialog {

    [SerializeField] Slider musicSlider;
    [SerializeField] Slider soundSlider;
    [SerializeField] Slider controlsSlider;

    [SerializeField] Toggle bloodToggle;
    [SerializeField] Toggle distortionToggle;
    [SerializeField] Toggle skinTrailToggle;
    /// <summary>
    /// Runs on every activation, so the controls always start from the saved values.
    /// </summary>
    void OnEnable()
    {
        musicSlider.value = GameManager.Data.settings.music;
        soundSlider.value = GameManager.Data.settings.sound;
        controlsSlider.value = GameManager.Data.settings.controlsScale;
        bloodToggle.SetState(GameManager.Data.settings.blood);
        distortionToggle.SetState(GameManager.Data.settings.postEffects);
        skinTrailToggle.SetState(GameManager.Data.settings.skinEffects);
    }

    void OnDisable()
    {
        // HideImmediatly deactivates the object at the end of each hide, so every close ends with
        // a save.
        GameManager.Instance.Save();
    }

    public void MusicVolumeChanged()
    {
        SoundManager.Instance.globalMusicVolume = musicSlider.value;
        GameManager.Data.settings.music = musicSlider.value;
    }

    public void SoundVolumeChanged()
    {
        SoundManager.Instance.globalSoundsVolume = soundSlider.value;
        GameManager.Data.settings.sound = soundSlider.value;
    }

    public void ControlsScaleChanged()
    {
        GameManager.Data.settings.controlsScale = controlsSlider.value;
        Messenger.Invoke(Events.OnSettingsUpdated);
    }

    public void LanguageChanged(string language)
    {
        // Language goes straight to LocalizationService, not into the saved settings.
        LocalizationService.Instance.Localization = language;
    }

    public void BloodToggleChanged(bool state)
    {
        // Blood only updates the stored value; no OnSettingsUpdated broadcast follows.
        GameManager.Data.settings.blood = state;
    }

    public void DistiortionToggleChanged(bool state)
    {
        GameManager.Data.settings.postEffects = state;
        Messenger.Invoke(Events.OnSettingsUpdated);
    }

    public void SkinTrailToggleChanged(bool state)
    {
        GameManager.Data.settings.skinEffects = state;
        Messenger.Invoke(Events.OnSettingsUpdated);
    }

    public void RestorePurchasesClicked()
    {
        // Hands purchase restore to the IAP manager.
        MyIAPManager.Instance.RestorePurchasesFromIAPData();
    }
}
