using UnityEngine;

/// <summary>
/// Where the "before" tiles are found on layerNameBefore, the "after" tiles are stamped on
/// layerNameAfter at offset, with chance propability, kept radius apart from stamps under the same
/// maskID and reservedRadius apart from reserved areas. expand grows the searched area.
/// </summary>
public class MapPattern : ScriptableObject
{
    public string layerNameBefore;
    public string layerNameAfter;
    public string maskID;

    public Pattern before;
    public Pattern after;

    public Vector2Int offset;

    public float radius;
    public float reservedRadius;
    public float propability;

    public int expand;
}
