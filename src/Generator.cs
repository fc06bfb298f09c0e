using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Lays the level out as a path of chunks from an Entrance to an Exit, with a room in each chunk
/// and a connection between each pair of neighbours on the path. Everything is drawn from
/// UnityEngine.Random, so the same seed lays the same level.
/// </summary>
public class Generator : MonoBehaviour
{
    [SerializeField] protected int chunkWidth = 16;
    [SerializeField] protected int chunkHeight = 12;

    // Normal rooms need minRoomWidth < chunkWidth and minRoomHeight < chunkHeight. Corridors are
    // squares of side minConnection, which must stay within minRoomWidth + 1 and minRoomHeight + 1.
    [Header("Rooms")] [SerializeField] private int minRoomWidth = 6;
    [SerializeField] private int minRoomHeight = 5;
    [SerializeField] private int minConnection = 3;
    [SerializeField] private int minConnectionHeight = 3;

    // Chunks added to the path per complexity step, besides Entrance and Exit.
    [SerializeField] private int chunksPerComplexity = 2;

    public List<Connection> connections = new List<Connection>();
    public ChunkManager chunks = new ChunkManager();

    private static readonly Vector2Int[] steps = {Vector2Int.left, Vector2Int.right, Vector2Int.up, Vector2Int.down};

    /// <summary>
    /// Complexity comes from Mail under "Complexity" (GeneratorDialog sends it). Example: complexity
    /// 3 with chunksPerComplexity 2 lays 8 chunks.
    /// </summary>
    public void Generate()
    {
        var path = LayPath(2 + Mail.GetPackage("Complexity", 1) * chunksPerComplexity);
        for (var i = 0; i < path.Count; i++)
        {
            chunks.Add(new Chunk
            {
                x = path[i].x, y = path[i].y, width = chunkWidth, height = chunkHeight, chunkType = GetChunkType(path, i)
            });
        }

        chunks.PrepareRooms(minRoomWidth, minRoomHeight, minConnection);

        for (var i = 1; i < chunks.values.Count; i++)
        {
            var connection = new Connection {a = chunks.values[i - 1], b = chunks.values[i], id = i - 1};
            connection.PrepareConnection();
            connection.CutConnectionBounds(minConnectionHeight);
            connections.Add(connection);
        }
    }

    /// <summary>
    /// A random walk over the chunk grid from (0,0), one step left, right, up or down at a time,
    /// never entering a chunk twice. A walk that shuts itself in starts over.
    /// </summary>
    private List<Vector2Int> LayPath(int count)
    {
        var path = new List<Vector2Int> {Vector2Int.zero};
        while (path.Count < count)
        {
            var last = path[path.Count - 1];
            var free = steps.Select(s => last + s).Where(p => !path.Contains(p)).ToList();
            if (free.Count == 0)
            {
                path.RemoveRange(1, path.Count - 1);
                continue;
            }

            path.Add(free[Random.Range(0, free.Count)]);
        }

        return path;
    }

    /// <summary>
    /// Entrance first, Exit last. A chunk the path comes down into from above is a Landing, one it
    /// crosses straight sideways a Corridor, any other a Normal room.
    /// </summary>
    private static ChunkType GetChunkType(List<Vector2Int> path, int i)
    {
        if (i == 0)
        {
            return ChunkType.Entrance;
        }

        if (i == path.Count - 1)
        {
            return ChunkType.Exit;
        }

        if (path[i - 1].y > path[i].y)
        {
            return ChunkType.Landing;
        }

        return path[i - 1].y == path[i].y && path[i + 1].y == path[i].y ? ChunkType.Corridor : ChunkType.Normal;
    }
}
