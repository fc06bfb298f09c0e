/*
 * Builds a level's tilemaps from scratch. After calling the inherited Generate, it reads the
 * chunks and connections collections, fills ground around every chunk, carves out rooms and
 * connections, and stamps groups of ChunkPattern entries through PatternGenerator over the whole
 * map or over chunk or room bounds of selected chunk types. A shared reserved list keeps later
 * stamps away from room environment. The environment rectangles recorded on each chunk become wire
 * endpoints. Background comes last, taken from the final ground layer, because each step depends
 * on what the steps before it wrote.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CreativeSpore.SuperTilemapEditor;
using UnityEngine;
using Random = UnityEngine.Random;

[RequireComponent(typeof(PatternGenerator), typeof(TilemapGroup))]
public class TilemapGenerator : Generator
{
    /// <summary>
    /// When set, FullGanerateMap reseeds Random with seed, so a regeneration from the context menu
    /// repeats the same map.
    /// </summary>
    [SerializeField] private bool useSeed = false;
    [SerializeField] private int seed = 0;

    /// <summary>
    /// Brush ids written by the fill and wire steps; FillBackground reads groundId back and
    /// CheckConnection reads wiresId back to recognise cells.
    /// </summary>
    [SerializeField] private int groundId = 0;
    [SerializeField] private int backgroundId = 0;
    [SerializeField] private int wiresId = 0;

    /// <summary>
    /// Pattern groups stamped in FullGanerateMap; the prefix tells whether a group runs over the
    /// whole map, over chunk bounds or over room bounds.
    /// </summary>
    [Header("Patterns")] public ChunkPattern[] mapGround = null;
    public ChunkPattern[] chunkGround = null;
    public ChunkPattern[] roomGround = null;

    public ChunkPattern[] chunkEnvironment = null;
    public ChunkPattern[] roomEnvironment = null;

    public ChunkPattern[] chunkEnemies = null;
    public ChunkPattern[] roomEnemies = null;

    public ChunkPattern[] mapWires = null;
    public ChunkPattern[] mapCleaners = null;
    public ChunkPattern[] mapCoins = null;

    private TilemapGroup tilemapGroup;
    private PatternGenerator patternGenerator;

    private int level;


    /// <summary>
    /// These names must match tilemaps in the group, since each layer is looked up with
    /// FindTilemapByName.
    /// </summary>
    private const string backgroundLayerName = "Background";
    private const string environmentLayerName = "Environment";
    private const string wiresLayerName = "Wires";
    private const string groundLayerName = "Ground";

    private void Awake()
    {
        // The seed is taken from Mail.GetPackage with the serialized seed as the second argument,
        // and Random is seeded here even when useSeed is off.
        if (enabled)
        {
            seed = Mail.GetPackage("Seed", seed);
            Random.InitState(seed);
            FullGanerateMap();
        }
    }

    [ContextMenu("Generate")]
    public void FullGanerateMap()
    {
        tilemapGroup = GetComponent<TilemapGroup>();
        patternGenerator = GetComponent<PatternGenerator>();
        // State from a previous run is cleared first, including PatternGenerator's mask groups, so
        // the spacing checks do not see old stamps.
        connections.Clear();
        chunks.Clear();
        patternGenerator.Clear();
        tilemapGroup.IterateTilemapWithAction(t => t.ClearMap());
        if (useSeed)
        {
            Random.InitState(seed);
        }

        // Ground must exist before rooms and connections are carved out, and the ground patterns
        // then run on the carved shape.
        Generate();
        FillGround();
        DrawRooms();
        DrawConnections();
        DrawPatternsOnMapArea(mapGround);
        DrawPatternsOnChunkArea(chunkGround);
        DrawPatternsOnRoomArea(roomGround);

        DrawPatternsOnMapArea(mapCleaners);
        DrawPatternsOnChunkArea(chunkEnemies);

        // Room environment stamps are added to reserved; chunk environment and coins are then kept
        // clear of them.
        var reserved = new List<RectInt>();
        DrawPatternsOnRoomArea(roomEnvironment, reserved);
        DrawEnvironment(chunkEnvironment, reserved);
        // DrawWires reads each chunk's environment list, so it has to run after DrawEnvironment.
        DrawWires();
        DrawPatternsOnMapArea(mapWires);
        DrawPatternsOnMapArea(mapCoins, reserved);


        FillBackground();

        tilemapGroup.IterateTilemapWithAction(t => t.UpdateMeshImmediate());
        GC.Collect();
    }

    private void DrawPatternsOnRoomArea(ChunkPattern[] chunkPattern, List<RectInt> reserved = null,
        bool shuffle = true, bool overstep = false)
    {
        // For each pattern with a nonzero propability, every chunk whose chunkType is among the
        // selected elements gets one search over its roomBounds passed through Expand with the
        // pattern's expand. When reserved is given, the stamps are appended to it, so later chunks
        // and patterns avoid them.
        foreach (var p in chunkPattern)
        {
            if (p.propability == 0f)
            {
                continue;
            }

            var chunkTypes = p.ReturnSelectedElements();
            var chunksSet = from x in chunks.values where chunkTypes.Contains((int) x.chunkType) select x;
            foreach (var chunk in chunksSet)
            {
                var patternArea = chunk.roomBounds.Expand(p.expand);
                var applied =
                    patternGenerator.FindAndApplyPatternsOnArea(patternArea, p, tilemapGroup, reserved, shuffle,
                        overstep);
                reserved?.AddRange(applied);
            }
        }
    }

    private void DrawPatternsOnChunkArea(ChunkPattern[] chunkPattern, List<RectInt> reserved = null, bool shuffle = true,
        bool overstep = false)
    {
        foreach (var p in chunkPattern)
        {
            if (p.propability == 0f)
            {
                continue;
            }

            var chunkTypes = p.ReturnSelectedElements();
            var chunksSet = from x in chunks.values where chunkTypes.Contains((int) x.chunkType) select x;
            foreach (var chunk in chunksSet)
            {
                // Same steps as the room variant, but over chunkBounds.
                var patternArea = chunk.chunkBounds.Expand(p.expand);
                var applied =
                    patternGenerator.FindAndApplyPatternsOnArea(patternArea, p, tilemapGroup, reserved, shuffle,
                        overstep);
                reserved?.AddRange(applied);
            }
        }
    }


    private void DrawPatternsOnConnectionArea(ChunkPattern[] chunkPattern, List<RectInt> reserved = null,
        bool shuffle = true, bool overstep = false)
    {
        foreach (var p in chunkPattern)
        {
            if (p.propability == 0f)
            {
                continue;
            }

            foreach (var conection in connections)
            {
                var patternArea = conection.connectionBounds.Expand(p.expand);
                // Results are not added to reserved here.
                patternGenerator.FindAndApplyPatternsOnArea(patternArea, p, tilemapGroup, reserved, shuffle, overstep);
            }
        }
    }

    private void DrawEnvironment(ChunkPattern[] chunkPattern, List<RectInt> reserved = null, bool shuffle = true,
        bool overstep = false)
    {
        foreach (var p in chunkPattern)
        {
            if (p.propability == 0f)
            {
                continue;
            }

            var chunkTypes = p.ReturnSelectedElements();
            var chunksSet = from x in chunks.values where chunkTypes.Contains((int) x.chunkType) select x;
            foreach (var chunk in chunksSet)
            {
                var patternArea = chunk.chunkBounds.Expand(p.expand);
                var applied =
                    patternGenerator.FindAndApplyPatternsOnArea(patternArea, p, tilemapGroup, reserved, shuffle,
                        overstep);

                // Stamps are stored on the chunk instead of in reserved; DrawWires later runs a
                // wire from each of them.
                chunk.environment.AddRange(applied);
            }
        }
    }


    private void DrawPatternsOnMapArea(ChunkPattern[] chunkPattern, List<RectInt> reserved = null,
        bool shuffle = true, bool overstep = false)
    {
        foreach (var p in chunkPattern)
        {
            if (p.propability == 0f)
            {
                continue;
            }

            var mapBounds = CalculateMapBounds().Expand(p.expand);

            patternGenerator.FindAndApplyPatternsOnArea(mapBounds, p, tilemapGroup, reserved, shuffle, overstep);
        }
    }

    private RectInt CalculateMapBounds()
    {
        // Starting at zero keeps the origin inside the result; tilemaps spanning x 5 to 20 give
        // minX 0 and width 20.
        var minX = 0;
        var minY = 0;
        var maxX = 0;
        var maxY = 0;
        tilemapGroup.IterateTilemapWithAction(tilemap =>
        {
            if (minX > tilemap.MinGridX)
                minX = tilemap.MinGridX;
            if (minY > tilemap.MinGridY)
                minY = tilemap.MinGridY;
            if (maxX < tilemap.MaxGridX)
                maxX = tilemap.MaxGridX;
            if (maxY < tilemap.MaxGridY)
                maxY = tilemap.MaxGridY;
        });

        return new RectInt(minX, minY, maxX - minX, maxY - minY);
    }


    private void DrawWires()
    {
        // Connections are first joined end to end with stopOnConnection off. Then a wire runs from
        // the RandomPositionsInRect result of each environment rectangle toward the chunk's
        // wireConnection and stops at the first wire it touches.
        var wires = tilemapGroup.FindTilemapByName(wiresLayerName);
        foreach (var connection in connections)
        {
            ConnectPointsUsingWires(connection.start.wireConnection, connection.end.wireConnection, wires,
                false);
        }

        var points = new List<Vector2Int>();
        foreach (var chunk in chunks.values)
        {
            points.Clear();
            points.AddRange(from x in chunk.environment select x.RandomPositionsInRect());
            var wireConnection = chunk.wireConnection;
            foreach (var point in points)
            {
                ConnectPointsUsingWires(point, wireConnection, wires, true);
            }
        }
    }

    /// <summary>
    /// Returns the closest point and keeps the earliest one on ties; an empty list throws at
    /// points[0].
    /// </summary>
    private Vector2Int FindNearestPoint(Vector2Int point, List<Vector2Int> points)
    {
        var min = float.MaxValue;
        var target = points[0];
        foreach (var p in points)
        {
            var dist = Vector2Int.Distance(point, p);
            if (dist < min)
            {
                min = dist;
                target = p;
            }
        }

        return target;
    }

    private void ConnectPointsUsingWires(Vector2Int start, Vector2Int end, STETilemap wires, bool stopOnConnection)
    {
        var cur = start;
        var last = cur;
        var wireBrush = new TileData {brushId = wiresId};
        // dir points toward end on each axis; on an axis where start and end already agree it is
        // -1, but the walk never moves along that axis.
        var dir = new Vector2Int(end.x > start.x ? 1 : -1, end.y > start.y ? 1 : -1);
        // Targets strictly up and to the right are walked x first, then y; all others are walked y
        // first, then x. From (0,0), (2,1) is reached through (1,0) and (2,0), and (-2,1) through
        // (0,1) and (-1,1).
        var diagonal = end.x > start.x && end.y > start.y;
        while (cur != end)
        {
            // On the first step last equals cur, so all four neighbours of start are tested; on a
            // stop, the final SetTileData still paints cur, which joins it to the wire it touched.
            if (stopOnConnection && CheckConnection(cur, last, wires))
            {
                break;
            }

            last = cur;
            wires.SetTileData(cur.x, cur.y, wireBrush.BuildData());
            if (diagonal)
            {
                if (cur.x != end.x)
                {
                    cur.x += dir.x;
                }

                else
                {
                    cur.y += dir.y;
                }
            }
            else
            {
                if (cur.y != end.y)
                {
                    cur.y += dir.y;
                }
                else
                {
                    cur.x += dir.x;
                }
            }
        }

        // Paints end, or the cell where the walk stopped.
        wires.SetTileData(cur.x, cur.y, wireBrush.BuildData());
    }

    private bool CheckConnection(Vector2Int cur, Vector2Int last, STETilemap wires)
    {
        var isConnected = false;
        var r = new Vector2Int(cur.x + 1, cur.y);
        var l = new Vector2Int(cur.x - 1, cur.y);
        var u = new Vector2Int(cur.x, cur.y + 1);
        var d = new Vector2Int(cur.x, cur.y - 1);
        // The previous cell is skipped so the wire just laid does not count as a connection.
        if (l != last && Tileset.GetBrushIdFromTileData(wires.GetTileData(l)) == wiresId)
        {
            isConnected = true;
        }

        if (r != last && Tileset.GetBrushIdFromTileData(wires.GetTileData(r)) == wiresId)
        {
            isConnected = true;
        }

        if (u != last && Tileset.GetBrushIdFromTileData(wires.GetTileData(u)) == wiresId)
        {
            isConnected = true;
        }

        if (d != last && Tileset.GetBrushIdFromTileData(wires.GetTileData(d)) == wiresId)
        {
            isConnected = true;
        }

        return isConnected;
    }


    private void FillGround()
    {
        // Each chunk coordinate in bounds, both ends inclusive, gets its chunkWidth by chunkHeight
        // block widened by 2 cells on every side; with chunkWidth 10, chunk x 1 covers cells 8 to
        // 21, so neighbouring blocks overlap.
        var set = chunks.bounds;

        var width = chunkWidth;
        var height = chunkHeight;
        var brush = new TileData {brushId = groundId};

        var groundTilemap = tilemapGroup.FindTilemapByName(groundLayerName);

        for (int y = set.min.y; y <= set.max.y; y++)
        {
            for (int x = set.min.x; x <= set.max.x; x++)
            {
                FillArea(x * width - 2, y * height - 2, width + 4, height + 4, brush.BuildData(), groundTilemap);
            }
        }
    }

    private void DrawRooms()
    {
        var groundTilemap = tilemapGroup.FindTilemapByName(groundLayerName);
        foreach (var chunk in chunks.values)
        {
            var relRoom = chunk.room;
            // The room's min is added to chunk.position, and its cells are overwritten with
            // uint.MaxValue in place of the ground brush.
            var pos = chunk.position + relRoom.min;
            FillArea(pos.x, pos.y, relRoom.size.x, relRoom.size.y, uint.MaxValue, groundTilemap);
        }
    }

    private void DrawConnections()
    {
        var groundTilemap = tilemapGroup.FindTilemapByName(groundLayerName);

        foreach (var connection in connections)
        {
            var bounds = connection.boundsRect;
            // Connection bounds are placed relative to the start chunk's position.
            var pos = connection.start.position + bounds.min;
            FillArea(pos.x, pos.y, bounds.size.x, bounds.size.y, uint.MaxValue, groundTilemap);
        }
    }

    private void FillArea(int x, int y, int width, int height, uint tileData, STETilemap tilemap)
    {
        for (var j = 0; j < height; j++)
        {
            for (var i = 0; i < width; i++)
            {
                tilemap.SetTileData(x + i, y + j, tileData);
            }
        }
    }

    public void FillBackground()
    {
        var groundMap = tilemapGroup.FindTilemapByName(groundLayerName);
        var backgroundMap = tilemapGroup.FindTilemapByName(backgroundLayerName);
        var backgroundBrush = new TileData {brushId = backgroundId};
        // One TileData is reused and refilled from each cell with SetData.
        var groundBrush = new TileData();
        // Visits cells from the ground map's minimum up to, but not including, its max grid
        // coordinates; each cell whose brush is not groundId gets the background brush.
        for (var y = groundMap.MinGridY; y < groundMap.MaxGridY; y++)
        {
            for (var x = groundMap.MinGridX; x < groundMap.MaxGridX; x++)
            {
                groundBrush.SetData(groundMap.GetTileData(x, y));
                if (groundBrush.brushId != groundId)
                {
                    backgroundMap.SetTileData(x, y, backgroundBrush.BuildData());
                }
            }
        }
    }
}
