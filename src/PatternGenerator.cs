/*
 * Finds where a MapPattern's before tiles occur on one layer of a TilemapGroup and stamps its
 * after tiles onto another layer at a random subset of those places. A stamp is kept clear of the
 * reserved rectangles and of earlier stamps. Patterns that share a maskID share one list of
 * stamped rectangles in maskAreasDictionary, so the spacing rule holds across all of them until
 * Clear or CheckAndApplyPatterns empties it. CheckAndApplyPatterns runs each entry in patterns
 * over its whole before layer. Callers can also pass their own area to FindAndApplyPatternsOnArea.
 */
using System.Collections.Generic;
using CreativeSpore.SuperTilemapEditor;
using UnityEngine;

public class PatternGenerator : MonoBehaviour
{
    /// <summary>
    /// Opacity of the mask-area gizmos; zero turns the drawing off.
    /// </summary>
    [Range(0f, 1f)] [SerializeField] [Header("Gizmos Debug")]
    private float areasAlpha;


    public List<MapPattern> patterns;

    /// <summary>
    /// Rectangles that every pattern run by CheckAndApplyPatterns must keep clear of, each pattern
    /// using its own reservedRadius.
    /// </summary>
    public List<RectInt> reservedAreas;

    /// <summary>
    /// Stamped rectangles per maskID; each list is the object that later runs with the same maskID
    /// keep appending to.
    /// </summary>
    private readonly Dictionary<string, List<RectInt>> maskAreasDictionary = new Dictionary<string, List<RectInt>>();

    public void CheckAndApplyPatterns(TilemapGroup tilemapGroup)
    {
        maskAreasDictionary.Clear();
        foreach (var pattern in patterns)
        {
            FindAndApplyPatterns(pattern, tilemapGroup, reservedAreas);
        }
    }

    /// <summary>
    /// Searches the full grid extent of the before layer and returns only the rectangles stamped in
    /// this call.
    /// </summary>
    public List<RectInt> FindAndApplyPatterns(MapPattern mapPattern, TilemapGroup tilemapGroup,
        List<RectInt> reserved = null, bool shuffle = true, bool overstep = false)
    {
        var backTilemap = tilemapGroup.FindTilemapByName(mapPattern.layerNameBefore);
        var area = new RectInt(backTilemap.MinGridX, backTilemap.MinGridY, backTilemap.GridWidth,
            backTilemap.GridHeight);

        return FindAndApplyPatternsOnArea(area, mapPattern, tilemapGroup, reserved, shuffle, overstep);
    }

    public List<RectInt> FindAndApplyPatternsOnArea(RectInt area, MapPattern mapPattern, TilemapGroup tilemapGroup,
        List<RectInt> reserved = null, bool shuffle = true, bool overstep = false)
    {
        var currentApplied = new List<RectInt>();
        var backTilemap = tilemapGroup.FindTilemapByName(mapPattern.layerNameBefore);
        var afterTilemap = tilemapGroup.FindTilemapByName(mapPattern.layerNameAfter);
        if (!string.IsNullOrEmpty(mapPattern.maskID))
        {
            if (!maskAreasDictionary.ContainsKey(mapPattern.maskID))
            {
                maskAreasDictionary.Add(mapPattern.maskID, currentApplied);
            }
            else
            {
                currentApplied = maskAreasDictionary[mapPattern.maskID];
            }
        }


        var patternsPoses = PatternUtils.FindPatternOnTilemapArea(area, backTilemap, mapPattern.before, overstep);
        var applied = new List<RectInt>();
        // Shuffling before the spacing checks lets accepted stamps land anywhere, instead of
        // favouring the scan start at the lowest x and y.
        if (shuffle)
        {
            patternsPoses.Shuffle();
        }

        foreach (var patternPos in patternsPoses)
        {
            // The footprint is the match position plus offset, sized like the after pattern, so
            // spacing is judged on the cells that get written.
            var patternArea = new RectInt(patternPos + mapPattern.offset, mapPattern.after.size);
            if (reserved != null && !CheckOverlapsWithDistance(patternArea, reserved, mapPattern.reservedRadius))
            {
                continue;
            }

            if (!CheckOverlapsWithDistance(patternArea, currentApplied, mapPattern.radius))
            {
                continue;
            }

            // Only positions that pass both checks take this roll; with propability 0.25, about a
            // quarter of them are stamped.
            if (Random.value < mapPattern.propability)
            {
                PatternUtils.ApplyPatternToTilemap(patternPos + mapPattern.offset, afterTilemap, mapPattern.after);
                currentApplied.Add(patternArea);
                applied.Add(patternArea);
            }
        }

        return applied;
    }

    private bool CheckOverlaps(RectInt area, IEnumerable<RectInt> others)
    {
        foreach (var other in others)
        {
            if (area.Overlaps(other))
            {
                return false;
            }
        }

        return true;
    }

    private bool CheckDistance(RectInt area, IEnumerable<RectInt> others, float distance)
    {
        foreach (var other in others)
        {
            if (Vector2.Distance(area.position, other.position) < distance)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// True means free: the area overlaps none of the rectangles, and every position (min corner)
    /// is at least distance away; positions (0,0) and (3,4) are 5 apart, so a distance of 6 rejects
    /// the area.
    /// </summary>
    private bool CheckOverlapsWithDistance(RectInt area, IEnumerable<RectInt> others, float distance)
    {
        foreach (var other in others)
        {
            if (area.Overlaps(other) || Vector2.Distance(area.position, other.position) < distance)
            {
                return false;
            }
        }

        return true;
    }

    public void Clear()
    {
        maskAreasDictionary.Clear();
    }

    private void OnDrawGizmosSelected()
    {
        if (areasAlpha == 0f)
        {
            return;
        }

        var areaIndex = 0;
        foreach (var list in maskAreasDictionary)
        {
            // The colour index starts at 3 and moves up by one per mask group, so each group is
            // drawn in its own colour.
            var color = ColorUtils.IntToColor((areaIndex++) + 3);
            Gizmos.color = color;
            foreach (var rect in list.Value)
            {
                GizmosUtils.DrawCubeWithOutline(rect.center, (Vector2) rect.size, color, areasAlpha * 0.25f, areasAlpha);
            }
        }
    }

    [ContextMenu("Update all")]
    public void UpdateAll()
    {
        GetComponent<TilemapGroup>().IterateTilemapWithAction(t => t.Refresh(true, true, true, true));
    }
}
