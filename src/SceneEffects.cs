/*
 * Scene-wide effects player, reached through SceneSingleton<SceneEffects>.sceneInstance, which
 * Awake assigns. Blood moves and replays the fixed particle systems and audio source placed in the
 * scene. Coin and explosion effects instantiate prefabs at the given position under
 * Root.transform, and explosions also shake the camera.
 */
using UnityEngine;

public class SceneEffects : SceneSingleton<SceneEffects>
{
	#region Serialized fields

	[SerializeField]
	ParticleSystem bloodParticle;

	[SerializeField]
	ParticleSystem limbsParticle;

	[SerializeField]
	ParticleSystem coinParticlePfb;

	[SerializeField]
	ParticleSystem explosionParticlePfb;

	[SerializeField]
	ParticleSystem bigExplosionParticlePfb;

	[SerializeField]
	AudioSource bloodSource;

	[SerializeField]
	RangeFloat pitch;

	#endregion

	#region Private fields

	#endregion

	#region Unity callbacks

	void Awake()
    {
        instance = this;
    }
	#endregion

	#region Public methods

	/// <summary>
	/// Ęđîâü
	/// </summary>
	public void PlayBlood( Vector3 position )
    {
		// A single source is shared, so a second death restarts the sound at the new position.
		bloodSource.transform.position = position;
		// Each death picks a new pitch from the range.
		bloodSource.pitch = pitch.randomValue;
		bloodSource.Play();

		// The blood setting hides only the blood particles; the sound and the limbs play
		// regardless.
		if (GameManager.Data.settings.blood)
		{
			bloodParticle.transform.position = position;
			bloodParticle.Play();
		}

		limbsParticle.transform.position = position;
		limbsParticle.Play();
	}

	/// <summary>
	/// Ñîçäŕňü ýôôĺęň ěîíĺňęč, ńďîëçŕţůĺé ďî ńňĺíĺ
	/// </summary>
	public void PlayCoin(Vector3 position)
	{
		// Instances are parented to Root, which is created on first use if the scene has none.
		Instantiate(coinParticlePfb, position, Quaternion.identity, Root.transform);
	}

	/// <summary>
	/// Ńîçäŕňü ýôôĺęň âçđűâŕ
	/// </summary>
	public void PlayExplosion(Vector3 position)
	{
		// Both explosion sizes use the same 0.75 shake and differ only in their prefab.
		SceneSingleton<CameraFollow>.sceneInstance.Shake(0.75f);
		Instantiate(explosionParticlePfb, position, Quaternion.identity, Root.transform);
	}

	public void PlayBigExplosion(Vector3 position)
	{
		SceneSingleton<CameraFollow>.sceneInstance.Shake(0.75f);
		Instantiate(bigExplosionParticlePfb, position, Quaternion.identity, Root.transform);
	}

	#endregion

	#region Hendlers

	#endregion
}
