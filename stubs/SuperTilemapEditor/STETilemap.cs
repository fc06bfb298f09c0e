// Stand-in for Super Tilemap Editor's STETilemap and TilemapGroup: a sparse grid of tile data that builds colliders
// and brush prefabs; not its code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CreativeSpore.SuperTilemapEditor
{
    public class STETilemap : MonoBehaviour
    {
        public Tileset Tileset;
        public Vector2 CellSize = Vector2.one;

        // Tiles are runtime state here: a copy of the tilemap starts empty.
        [NonSerialized] readonly Dictionary<(int, int), uint> tiles = new Dictionary<(int, int), uint>();
        [NonSerialized] int minX, minY, maxX, maxY;
        [NonSerialized] bool hasBounds;
        [NonSerialized] GameObject colliders, objects;

        // Bounds of every cell set since the last ClearMap; the max is exclusive, an empty map is 0 wide.
        public int MinGridX => minX;
        public int MinGridY => minY;
        public int MaxGridX => maxX;
        public int MaxGridY => maxY;
        public int GridWidth => maxX - minX;
        public int GridHeight => maxY - minY;

        public void SetTileData(int gridX, int gridY, uint tileData)
        {
            if (tileData == Tileset.k_TileData_Empty)
                tiles.Remove((gridX, gridY));
            else
                tiles[(gridX, gridY)] = tileData;
            if (!hasBounds)
            {
                (minX, minY, maxX, maxY, hasBounds) = (gridX, gridY, gridX + 1, gridY + 1, true);
                return;
            }
            minX = Math.Min(minX, gridX);
            minY = Math.Min(minY, gridY);
            maxX = Math.Max(maxX, gridX + 1);
            maxY = Math.Max(maxY, gridY + 1);
        }

        public void SetTileData(Vector2 localPosition, uint tileData) =>
            SetTileData(GridX(localPosition), GridY(localPosition), tileData);

        public uint GetTileData(int gridX, int gridY) =>
            tiles.TryGetValue((gridX, gridY), out var d) ? d : Tileset.k_TileData_Empty;

        public uint GetTileData(Vector2 localPosition) => GetTileData(GridX(localPosition), GridY(localPosition));

        int GridX(Vector2 local) => Mathf.FloorToInt(local.x / CellSize.x);

        int GridY(Vector2 local) => Mathf.FloorToInt(local.y / CellSize.y);

        public void ClearMap()
        {
            tiles.Clear();
            minX = minY = maxX = maxY = 0;
            hasBounds = false;
            DestroyBuilt();
        }

        public void Refresh(bool refreshMesh = true, bool refreshMeshCollider = true, bool refreshTileObjects = false,
            bool invalidateBrushes = false) => UpdateMeshImmediate();

        // Rebuilds from scratch: a BoxCollider2D per tile of a solid brush on the child "Colliders", and a clone of
        // the brush's prefab at each of its tiles' centres under the child "Objects".
        public void UpdateMeshImmediate()
        {
            DestroyBuilt();
            colliders = Child("Colliders");
            objects = Child("Objects");
            if (Tileset == null)
                return;
            foreach (var ((x, y), data) in tiles)
            {
                int brush = Tileset.GetBrushIdFromTileData(data);
                var centre = new Vector2((x + 0.5f) * CellSize.x, (y + 0.5f) * CellSize.y);
                if (Tileset.IsSolid(brush))
                {
                    var box = colliders.AddComponent<BoxCollider2D>();
                    box.size = CellSize;
                    box.offset = centre;
                }
                var prefab = Tileset.GetPrefab(brush);
                if (prefab != null)
                    Instantiate(prefab, transform.TransformPoint(centre), Quaternion.identity, objects.transform);
            }
        }

        GameObject Child(string childName)
        {
            var go = new GameObject(childName) { layer = gameObject.layer };
            go.transform.SetParent(transform, false);
            return go;
        }

        void DestroyBuilt()
        {
            DestroyImmediate(colliders);
            DestroyImmediate(objects);
            colliders = objects = null;
        }
    }

    public class TilemapGroup : MonoBehaviour
    {
        public List<STETilemap> Tilemaps => new List<STETilemap>(GetComponentsInChildren<STETilemap>(true));

        public STETilemap FindTilemapByName(string name) => Tilemaps.Find(t => t.name == name);

        public void IterateTilemapWithAction(Action<STETilemap> action) => Tilemaps.ForEach(action);
    }
}
