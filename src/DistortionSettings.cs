using UnityEngine;

/// <summary>
/// This is a preset asset. PostEffects sends aberrationIntensity and vignetteIntensity to the
/// shader every frame.
/// </summary>
[CreateAssetMenu(menuName = "Presets/Distortion")]
public class DistortionSettings : ScriptableObject
{
    #region Public properties

    /// <summary>
    /// Ńěĺůĺíčĺ 
    /// </summary>
    public float lensK;

    /// <summary>
    /// Ęđčâčçíŕ ěĺí˙ň
    /// </summary>
    public float lensKcube;

    /// <summary>
    /// Číňĺíńčâíîńňü őđîěîŕáĺđŕöčč ďî ęđŕ˙ě čçîáđŕćĺíč˙
    /// </summary>
    public float aberrationIntensity;

    /// <summary>
    /// Číňĺíńčâíîńňü âëčííč˙ ďî ęđŕ˙ě čçîáđŕćĺíč˙
    /// </summary>
    public float vignetteIntensity;
    #endregion
}
