using System;
using UnityEngine;

/// <summary>
/// A block of tiles, tileIds holding the top row first.
/// </summary>
[Serializable]
public class Pattern
{
    public int width;
    public int height;
    public uint[] tileIds;

    public Vector2Int size => new Vector2Int(width, height);
}
