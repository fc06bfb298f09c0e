/*
 * Plays a connector's sounds. Activation starts the source's assigned clip and plays the activate
 * clip once. Deactivation stops the source and plays the deactivate clip.
 */
using UnityEngine;

[RequireComponent(typeof(BombConnector))]
public class ConnectorSounds : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip activate;
    public AudioClip deactivate;

    private BombConnector bombConnector;

    private void Awake()
    {
        bombConnector = GetComponent<BombConnector>();
    }

    private void Start()
    {
        // Registration and both subscriptions happen in Start, so BombConnector events raised
        // before Start play nothing.
        Singleton<SoundManager>.Instance.RegisterAudio(audioSource, AudioType.Sound);

        bombConnector.OnActivated += OnActivated;
        bombConnector.OnDeactivated += OnDeactivated;
    }

    private void OnActivated()
    {
        audioSource.Play();
        audioSource.PlayOneShot(activate);
    }

    private void OnDeactivated()
    {
        audioSource.Stop();
        audioSource.PlayOneShot(deactivate);
    }
}
