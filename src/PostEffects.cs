/*
 * Runs the camera image through a material built from distortionShader, setting its aberration and
 * vignette intensities from the DistortionSettings asset every frame; ExecuteInEditMode makes it
 * run in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PostEffects : MonoBehaviour
{
    #region Public fields

    public Shader distortionShader = null;
    public DistortionSettings distortionSettings = null;

    #endregion

    #region Private fields

    private Material curMaterial;

    #endregion

    Material material
    {
        get
        {
            if (curMaterial == null)
            {
                curMaterial = new Material(distortionShader);
                // HideAndDontSave keeps the runtime material out of the hierarchy and scene saves,
                // so nothing frees it automatically; OnDisable destroys it.
                curMaterial.hideFlags = HideFlags.HideAndDontSave;
            }
            return curMaterial;
        }
    }

    #region Unity callbacks
    void Start()
    {
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
        }
    }

    void OnRenderImage(RenderTexture srcText, RenderTexture destText)
    {
        if (distortionShader != null)
        {
            material.SetFloat("_AberrationIntensity", distortionSettings.aberrationIntensity);
            material.SetFloat("_VignetteIntensity", distortionSettings.vignetteIntensity);
            Graphics.Blit(srcText, destText, material);
        }
        else
        {
            // Without a shader the frame is copied through unchanged, so the camera still shows an
            // image.
            Graphics.Blit(srcText, destText);
        }
    }

    void OnDisable()
    {
        if (curMaterial)
        {
            // A destroyed material compares equal to null, so the material getter builds a new one
            // after the component is re-enabled.
            DestroyImmediate(curMaterial);
        }
    }
    #endregion
}
