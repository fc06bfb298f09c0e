using UnityEngine;

/// <summary>
/// One entry of the skins scroll content; SkinsDialog reads the skin it shows.
/// </summary>
public class SkinPreview : MonoBehaviour
{
    public SkinViewData skinViewData;
}
