/*
 * Copies the occupied cells of one tilemap onto another as a single brush. Every cell of parent
 * whose brush is not parentBrushID gets childBrushID at the same coordinates in child.
 */
using CreativeSpore.SuperTilemapEditor;
using UnityEngine;

public class TilemapFitter : MonoBehaviour
{
    public int parentBrushID;

    public int childBrushID;

    public STETilemap parent;

    public STETilemap child;

    public void Replace()
    {
        var brush = new TileData() {brushId = childBrushID};
        for (var y = 0; y < parent.GridHeight; y++)
        {
            for (var x = 0; x < parent.GridWidth; x++)
            {
                // The loop indices start at 0, so the parent's minimum grid coordinates are added
                // to reach the real cells.
                var tileData = new TileData(parent.GetTileData(x + parent.MinGridX, y + parent.MinGridY));
                if (tileData.brushId == parentBrushID)
                    continue;

                child.SetTileData(x + parent.MinGridX, y + parent.MinGridY, brush.BuildData());
            }
        }
    }
}
