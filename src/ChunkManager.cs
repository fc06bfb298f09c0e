using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the level's chunks in path order, sets their ids and prepares their rooms.
/// </summary>
[Serializable]
public class ChunkManager
{
    public List<Chunk> values = new List<Chunk>();

    /// <summary>
    /// Grid bounds of the chunk coordinates, max included: chunks at x -1 to 2 give xMin -1 and
    /// xMax 2.
    /// </summary>
    public RectInt bounds
    {
        get
        {
            var min = new Vector2Int(values.Min(c => c.x), values.Min(c => c.y));
            return new RectInt(min, new Vector2Int(values.Max(c => c.x), values.Max(c => c.y)) - min);
        }
    }

    public void Add(Chunk chunk)
    {
        chunk.id = values.Count;
        values.Add(chunk);
    }

    public void PrepareRooms(int minRoomWidth, int minRoomHeight, int minConnection)
    {
        foreach (var chunk in values)
        {
            chunk.PrepareRoom(minRoomWidth, minRoomHeight, minConnection);
        }
    }

    public void Clear()
    {
        values.Clear();
    }
}
