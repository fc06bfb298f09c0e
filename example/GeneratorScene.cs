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
                prefabs = "PEcb".Select(c => Levels.Things.ContainsKey(c) ? Thing(c) : null).ToArray(); // TEMP
            var tileset = ScriptableObject.CreateInstance<Tileset>();
            tileset.AddBrush(1, true);
            tileset.AddBrush(8, true);
            for (int i = 0; i < prefabs.Length; i++)
                tileset.AddBrush(4 + i, false, prefabs[i]);
            var group = Obj("TilemapGroup");
            foreach (var name in new[] { "Background", "Environment", "Wires", "Ground" })
                Add<STETilemap>(Obj(name, group.transform, 0, 0, name == "Ground" ? Ground : 0), "Tileset", tileset);
            var floor = Pat(".", ".", "#");
            var none = new ChunkPattern[0];
            Add<TilemapGenerator>(group, "groundId", 1, "backgroundId", 2, "wiresId", 3, "mapGround", none, "chunkGround", none,
                "roomGround", none, "chunkEnvironment", none, "mapWires", none, "mapCleaners", none, "roomEnemies", none,
                "roomEnvironment", new[]
                {
                    Rule(floor, Pat("P"), 1, 1000, ChunkType.Entrance),
                    Rule(floor, Pat("E"), 1, 1000, ChunkType.Exit),
                },
                "chunkEnemies", new[] { Rule(Pat("...", "...", "###"), Pat("b"), 0.2f, 10, ChunkType.Normal, ChunkType.Corridor, ChunkType.Landing) },
                "mapCoins", new[] { Rule(floor, Pat("c"), 0.3f, 3) });
            Add<LevelManager>(Obj("LevelManager"), "generator", true);
            Levels.SceneEffects();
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

        static Pattern Pat(params string[] rows) => new Pattern
        {
            width = rows[0].Length, height = rows.Length,
            tileIds = string.Concat(rows).Select(c => c == '.' ? Tileset.k_TileData_Empty : (uint)Brushes.IndexOf(c) << 16).ToArray()
        };

        // "before" is found on the Ground layer in the area of each chunk or room of the types (all if none,
        // around the whole map for map patterns); "after" is stamped on the Environment layer one tile above its
        // bottom-left cell, with the given chance, radius tiles apart.
        static ChunkPattern Rule(Pattern before, Pattern after, float chance, float radius, params ChunkType[] types)
        {
            var p = ScriptableObject.CreateInstance<ChunkPattern>();
            (p.layerNameBefore, p.layerNameAfter, p.before, p.after, p.offset) = ("Ground", "Environment", before, after, new Vector2Int(before.width / 2, 1));
            (p.propability, p.radius, p.reservedRadius, p.expand) = (chance, radius, 3, 1);
            foreach (var t in types)
                p.chunkType |= (ChunkType)(1 << (int)t);
            return p;
        }
    }
}
