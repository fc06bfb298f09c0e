/*
 * Matches and stamps rectangular tile patterns on an STETilemap. Pattern tileIds are stored row by
 * row from the top, while map rows count upward from y, so every read and write flips the row
 * index. A scan tests each start position in an area with CheckPattern, which compares cell by
 * cell through CompareTileData.
 */
using System.Collections.Generic;
using CreativeSpore.SuperTilemapEditor;
using UnityEngine;

public static class PatternUtils
{
    public static void ApplyPatternToTilemap(int x, int y, STETilemap map, Pattern pattern)
    {
        for (var i = 0; i < pattern.height; i++)
        {
            for (var j = 0; j < pattern.width; j++)
            {
                // Row i from the bottom maps to stored row height-i-1; for width 3 and height 2,
                // the cell i=0, j=1 reads index 3*1+1 = 4.
                map.SetTileData(x + j, y + i, pattern.tileIds[pattern.width * (pattern.height - i - 1) + j]);
            }
        }
    }

    public static void ApplyPatternToTilemap(Vector2Int position, STETilemap map, Pattern pattern)
    {
        ApplyPatternToTilemap(position.x, position.y, map, pattern);
    }

    public static Vector2Int[] FindPatternOnTilemap(STETilemap map, Pattern pattern)
    {
        var area = new RectInt(map.MinGridX, map.MinGridY, map.GridWidth, map.GridHeight);

        return FindPatternOnTilemapArea(area, map, pattern, false);
    }

    public static Vector2Int[] FindPatternOnTilemapArea(RectInt area, STETilemap map, Pattern pattern,
        bool overstep)
    {
        var positions = new List<Vector2Int>();
        for (var y = area.yMin; y <= area.yMax; y++)
        {
            for (var x = area.xMin; x <= area.xMax; x++)
            {
                // Without overstep, a start is skipped when x + width exceeds xMax or when y +
                // height - 1 exceeds yMax; with overstep, matching may read cells beyond the area.
                if (!overstep && (x + pattern.width > area.xMax || y + pattern.height - 1 > area.yMax))
                {
                    continue;
                }

                if (CheckPattern(x, y, map, pattern))
                {
                    positions.Add(new Vector2Int(x, y));
                }
            }
        }

        return positions.ToArray();
    }

    public static bool CheckPattern(int x, int y, STETilemap map, Pattern pattern)
    {
        for (var i = 0; i < pattern.height; i++)
        {
            for (var j = 0; j < pattern.width; j++)
            {
                var mapData = map.GetTileData(x + j, y + i);
                var patternData = pattern.tileIds[pattern.width * (pattern.height - i - 1) + j];
                // The first cell that does not match ends the check.
                if (!CompareTileData(mapData, patternData))
                {
                    return false;
                }
            }
        }

        return true;
    }

    public static bool CompareTileData(uint a, uint b)
    {
        var xAtlasA = (a & 0x80000000u) != 0;
        var yAtlasA = (a & 0x40000000u) != 0;
        var zAtlasA = (a & 0x20000000u) != 0;
        // A value with all bits set counts as having a zero field here, so it is compared by its
        // low 16 bits.
        var infoA = a != 0xFFFFFFFF ? (int) ((a & 0x0FFF0000u) >> 16) : 0;
        var idA = (int) (a & 0xFFFFu);

        var xAtlasB = (b & 0x80000000u) != 0;
        var yAtlasB = (b & 0x40000000u) != 0;
        var zAtlasB = (b & 0x20000000u) != 0;
        var infoB = b != 0xFFFFFFFF ? (int) ((b & 0x0FFF0000u) >> 16) : 0;
        var idB = (int) (b & 0xFFFFu);

        var areEqual = true;
        if (yAtlasA != yAtlasB)
        {
            areEqual = false;
        }

        if (xAtlasA != xAtlasB)
        {
            areEqual = false;
        }

        if (zAtlasA != zAtlasB)
        {
            areEqual = false;
        }

        // The top three bits must match exactly; when both values have a nonzero field in bits 16
        // to 27, those fields decide, otherwise the low 16 bits must be equal.
        if (infoA != 0 && infoB != 0)
        {
            if (infoA != infoB)
            {
                areEqual = false;
            }
        }
        else if (idA != idB)
        {
            areEqual = false;
        }

        return areEqual;
    }
}
