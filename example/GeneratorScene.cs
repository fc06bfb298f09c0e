// The Generator scene: four tile layers under a TilemapGroup with TilemapGenerator, a tileset whose brushes are
// solid ground or name prefabs (start, exit, coin, enemy), chunk patterns as data, LevelManager and the HUD rig.
using System.Linq;
using CreativeSpore.SuperTilemapEditor;
using UnityEngine;
using static Example.Compose;

namespace Example
{
    public static class GeneratorScene
    {
        // Pattern characters by brush id: '#' ground, '~' background, '|' wires, then the prefab brushes
        // (start, exit, coin, enemy) and '=' a solid step; '.' is an empty or carved cell.
        const string Brushes = " #~|PEcb=";
        static GameObject[] prefabs;

        public static void Build()
        {
            if (prefabs == null || prefabs[0] == null)
                prefabs = "PEcb".Select(Thing).ToArray();
            var tileset = ScriptableObject.CreateInstance<Tileset>();
            tileset.AddBrush(1, true);
            tileset.AddBrush(8, true);
            for (int i = 0; i < prefabs.Length; i++)
                tileset.AddBrush(4 + i, false, prefabs[i]);
            var group = Obj("TilemapGroup");
            foreach (var name in new[] { "Background", "Environment", "Wires", "Ground" })
                Add<STETilemap>(Obj(name, group.transform, 0, 0, name == "Ground" ? Ground : 0), "Tileset", tileset);
            var floor = Pat(".", ".", "#");
            var step = Pat(".", ".", "=");
            var none = new ChunkPattern[0];
            Add<TilemapGenerator>(group, "groundId", 1, "backgroundId", 2, "wiresId", 3, "mapGround", none, "chunkGround", none,
                "chunkEnvironment", none, "mapWires", none, "mapCleaners", none, "roomEnemies", none,
                // Steps climb 3 tiles at a time from the floors. The exit stands on a step of its own, out of reach of
                // walking enemies (any collider entering it ends the level); on the floor only if the room has none.
                "roomGround", new[]
                {
                    Step("###", 1, 1, 1000, ChunkType.Exit), Step("###", 1), Step("=...", 2), Step("...=", 1), Step("=...", 2), Step("...=", 1)
                },
                "roomEnvironment", new[]
                {
                    Rule(floor, "P", 1, 1000, ChunkType.Entrance), Rule(step, "E", 1, 1000, ChunkType.Exit), Rule(floor, "E", 1, 1000, ChunkType.Exit)
                },
                "chunkEnemies", new[] { Rule(Pat("...", "...", "###"), "b", 0.3f, 10, ChunkType.Normal, ChunkType.Corridor, ChunkType.Landing) },
                "mapCoins", new[] { Rule(floor, "c", 0.3f, 3), Rule(step, "c", 0.5f, 3) });
            Add<LevelManager>(Obj("LevelManager"), "generator", true);
            Levels.SceneEffects();
            // The camera starts over the Entrance chunk, (0, 0), and follows the player from there.
            Levels.Rig(new Vector3(8, 5), true);
        }

        // A grid thing as a prefab centred on its tile.
        static GameObject Thing(char c) => EngineHost.Template(null, () =>
        {
            var root = Obj("Tile " + c);
            Levels.Things[c](root.transform, 0, 0);
            for (int i = 0; i < root.transform.childCount; i++)
                root.transform.GetChild(i).localPosition -= new Vector3(0.5f, 0.5f);
            return root;
        });

        // A solid step 3 tiles above a floor or diagonally above a step, with room to pass under and stand on it.
        static ChunkPattern Step(string below, int x, float chance = 0.6f, float radius = 5, params ChunkType[] types)
        {
            var air = new string('.', below.Length);
            return Rule("Ground", Pat(air, air, air, air, air, below), "=", x, 3, chance, radius, types);
        }

        static Pattern Pat(params string[] rows) => new Pattern
        {
            width = rows[0].Length, height = rows.Length,
            tileIds = string.Concat(rows).Select(c => c == '.' ? Tileset.k_TileData_Empty : (uint)Brushes.IndexOf(c) << 16).ToArray()
        };

        static ChunkPattern Rule(Pattern before, string tile, float chance, float radius, params ChunkType[] types) =>
            Rule("Environment", before, tile, before.width / 2, 1, chance, radius, types);

        // Where "before" is found on the Ground layer (in each room or chunk of the types, all if none, or the whole
        // map), the tile is stamped on the layer at (x, y) from its bottom left with the chance, radius tiles apart
        // from the same tile's stamps (steps: within one pattern and room); coins keep 3 from the start and exit.
        static ChunkPattern Rule(string layer, Pattern before, string tile, int x, int y, float chance, float radius, params ChunkType[] types)
        {
            var p = ScriptableObject.CreateInstance<ChunkPattern>();
            (p.layerNameBefore, p.layerNameAfter, p.maskID, p.before, p.after) = ("Ground", layer, tile == "=" ? null : tile, before, Pat(tile));
            (p.offset, p.propability, p.radius, p.reservedRadius, p.expand) = (new Vector2Int(x, y), chance, radius, 3, 1);
            foreach (var t in types.Length > 0 ? types : (ChunkType[])System.Enum.GetValues(typeof(ChunkType)))
                p.chunkType |= (ChunkType)(1 << (int)t);
            return p;
        }
    }
}
