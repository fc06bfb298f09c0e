// Stand-in for Super Tilemap Editor's tile data and tileset (CreativeSpore.SuperTilemapEditor); not its code.
using System.Collections.Generic;
using UnityEngine;

namespace CreativeSpore.SuperTilemapEditor
{
    // A packed tile: flipHorizontal bit 31, flipVertical bit 30, rot90 bit 29, brush id bits 16-27, tile id bits 0-15.
    public struct TileData
    {
        public bool flipHorizontal, flipVertical, rot90;
        public int brushId, tileId;

        public TileData(uint tileData) : this() { SetData(tileData); }

        // The empty value (0xFFFFFFFF) reads as brush 0, tile 0xFFFF, no flags, and builds back to empty.
        public void SetData(uint tileData)
        {
            bool empty = tileData == Tileset.k_TileData_Empty;
            flipHorizontal = !empty && (tileData & 0x80000000u) != 0;
            flipVertical = !empty && (tileData & 0x40000000u) != 0;
            rot90 = !empty && (tileData & 0x20000000u) != 0;
            brushId = Tileset.GetBrushIdFromTileData(tileData);
            tileId = Tileset.GetTileIdFromTileData(tileData);
        }

        public uint BuildData()
        {
            if (brushId == 0 && tileId == 0xFFFF && !flipHorizontal && !flipVertical && !rot90)
                return Tileset.k_TileData_Empty;
            return (flipHorizontal ? 0x80000000u : 0) | (flipVertical ? 0x40000000u : 0) | (rot90 ? 0x20000000u : 0) |
                   ((uint)brushId & 0xFFFu) << 16 | (uint)tileId & 0xFFFFu;
        }
    }

    public class Tileset : ScriptableObject
    {
        public const uint k_TileData_Empty = 0xFFFFFFFF;

        readonly Dictionary<int, (bool collider, GameObject prefab)> brushes = new Dictionary<int, (bool, GameObject)>();

        // Brush id 0 means "no brush", so an empty cell reads as brush 0 and never matches a real brush (ids from 1):
        // the generator's wire, ground and background brushes must be non-zero for empty cells to differ from them.
        public static int GetBrushIdFromTileData(uint tileData) =>
            tileData == k_TileData_Empty ? 0 : (int)((tileData & 0x0FFF0000u) >> 16);

        public static int GetTileIdFromTileData(uint tileData) => (int)(tileData & 0xFFFFu);

        // Host side: a brush that makes colliders is solid; a brush may name a prefab placed on each of its tiles.
        public void AddBrush(int brushId, bool collider, GameObject prefab = null) => brushes[brushId] = (collider, prefab);

        internal bool IsSolid(int brushId) => brushes.TryGetValue(brushId, out var b) && b.collider;

        internal GameObject GetPrefab(int brushId) => brushes.TryGetValue(brushId, out var b) ? b.prefab : null;
    }
}
