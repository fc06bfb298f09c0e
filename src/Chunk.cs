/*
 * Holds one grid cell of a generated level: grid coordinates x and y, size in tiles, a room kept
 * in chunk-local coordinates, and environment rectangles. PrepareRoom needs chunkType set first.
 * It fixes room from the type, then picks wireConnection inside the room's level bounds. The
 * position, center, roomBounds and chunkBounds properties and ConvertChunkRectToPosition add the
 * chunk origin (x * width, y * height) to local rectangles. DrawBoundsGizmos uses them to show the
 * chunk, its room and a type label.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Chunk
{
    /// <summary>
    /// These are drawn as given, without the chunk offset that room gets.
    /// </summary>
    public List<RectInt> environment = new List<RectInt>();  
    public int x;
    public int y;

    public int width;
    public int height;

    //set by manager
    public int id;

    //set by ChunkManager (prepare room)
    public RectInt room;

    public ChunkType chunkType;

    //just for player visual connection (first frame when player goes trough new chunk), changed when check for connections is done
    public Vector2Int wireConnection;

    public RectInt ConvertChunkRectToPosition(RectInt rect)
    {
        // Example: a chunk at x 2 with width 10 and a rect at local x 3 lands at x 23, and the
        // size is unchanged.
        return new RectInt(x * width + rect.x, y * height + rect.y, rect.width, rect.height);
    }

    public void DrawBoundsGizmos(float alpha)
    {
        var color = ColorUtils.IntToColor(id + 3);
        color.a = alpha;

        Gizmos.color = color;
        // Shrinking by a quarter tile keeps the outlines of adjacent chunks from touching.
        Gizmos.DrawWireCube(center, new Vector3(width - .25f, height - .25f));
        Gizmos.DrawWireSphere(center, .1f);

        var chunkRoom = ConvertChunkRectToPosition(room);

        GizmosUtils.DrawCubeWithOutline(chunkRoom.center, (Vector2)chunkRoom.size, color, alpha * .25f, alpha);

        foreach (var environmentRect in environment)
        {
            GizmosUtils.DrawCubeWithOutline(environmentRect.center, (Vector2)environmentRect.size, color, alpha * .25f, alpha);
        }

        //draw text
        color = ColorUtils.IntToColor(id + 5);
        color.a = alpha;
        GizmosUtils.DrawText(GUI.skin, chunkType.ToString(), chunkRoom.center, color, 12, 0);
    }

    public Vector2Int position => new Vector2Int(x * width, y * height);

    public Vector2 center
    {
        get { return new Vector2(x * width + width / 2f, y * height + height / 2f); }
    }

    public RectInt roomBounds => new RectInt(room.position + position, room.size);

    public RectInt chunkBounds => new RectInt(position, new Vector2Int(width, height));

    public void PrepareRoom(int minRoomWidth, int minRoomHeight, int minConnection)
    {
        Vector2Int min, max;
        switch (chunkType)
        {
            // For Normal rooms, min is drawn between 1 and the chunk size less the minimum room
            // size, and max is drawn between min plus that minimum and the chunk size.
            case ChunkType.Normal:

                //get random room size and positions
                min = new Vector2Int(ExtendedRandom.Range(1, width - minRoomWidth),
                    ExtendedRandom.Range(1, height - minRoomHeight));

                max = new Vector2Int(ExtendedRandom.Range(min.x + minRoomWidth, width),
                    ExtendedRandom.Range(min.y + minRoomHeight, height));

                break;

            case ChunkType.Corridor:

                min = new Vector2Int(ExtendedRandom.Range(0, width - minRoomWidth), ExtendedRandom.Range(0, height - minRoomHeight));
                // Corridor rooms are a minConnection square at a random offset.
                max = min + new Vector2Int(minConnection, minConnection);

                break;

            case ChunkType.Landing:
                min = new Vector2Int(0, 2);
                max = new Vector2Int(width, height);

                break;

            case ChunkType.Zero:
                min = Vector2Int.zero;
                max = new Vector2Int(width, height);

                break;

            case ChunkType.Entrance:
                // Entrance and Exit share one layout. Example: a 16 by 12 chunk gives min (2, 4)
                // and max (14, 11).
                min = new Vector2Int(2, height / 3);
                max = new Vector2Int(width - 2, height - 1);

                break;

            case ChunkType.Exit:
                min = new Vector2Int(2, height / 3);
                max = new Vector2Int(width - 2, height - 1);

                break;

            default:
                throw new ArgumentOutOfRangeException();
        }

        //generate room
        room.min = min;
        // room must be set first, because roomBounds reads it to place wireConnection.
        room.max = max;

        //generate connections
        wireConnection = ExtendedRandom.RandomPositionsInRect(roomBounds);
    }
}
