/*
 * Checks the generated level. The first test goes from the Home dialog through a generated map to
 * PostLevel via the Finish trigger and back with Continue to a second level with another map. The
 * second shows that the map depends only on complexity and seed, and that for complexities 1 to 3
 * the exit cell can be reached from the start. Generate posts its values through Mail before the
 * Generator scene loads, and Map turns the Ground tilemap into a string so maps compare as text.
 */
using System.Collections.Generic;
using System.Linq;
using CreativeSpore.SuperTilemapEditor;
using Example;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class GeneratorTests : GameTest
{
    [Fact]
    public void AComplexityFromHomeBuildsALevelWhoseExitLeadsToPostLevelAndContinueToTheNextLevel()
    {
        WalkTo<GeneratorDialog>();
        Device.Click("Normal");
        Device.Wait(30);
        Assert.Equal("Generator", Scene);
        // The Normal choice is expected to build six chunks, with the player placed within 0.05 of
        // the NetworkStartPosition.
        Assert.Equal(6, Find<TilemapGenerator>().chunks.values.Count);
        Assert.True(Vector3.Distance(Find<NetworkStartPosition>().transform.position, Player.transform.position) < 0.05f);
        var map = Map();
        // Not device input: the player's body is put into the exit's trigger, as walking into it does.
        Player.transform.position = GameObject.FindGameObjectWithTag("Finish").transform.position;
        Device.Wait(3);
        Assert.Equal("PostLevel", Scene);
        Assert.Equal(1, GameManager.Data.statistic.levels);
        Device.Wait(100);
        Device.Click("Continue");
        Device.Wait(150);
        Assert.Equal("Generator", Scene);
        Assert.NotNull(Player);
        Assert.Equal("Level 2", Find<Toast>().toastText.text);
        // After Continue the Complexity package read with default 0 holds 2.
        Assert.Equal(2, Mail.GetPackage("Complexity", 0));
        Assert.NotEqual(map, Map());
        Assert.Empty(EngineHost.errors);
    }

    [Fact]
    public void TheSeedDecidesTheMapAndTheExitIsReachedFromTheStartOverCarvedTiles()
    {
        var map = Generate(1, 7);
        Assert.Equal(map, Generate(1, 7));
        Assert.NotEqual(map, Generate(1, 8));
        for (int complexity = 1; complexity <= 3; complexity++)
        {
            Generate(complexity, 11);
            var ground = Find<TilemapGroup>().FindTilemapByName("Ground");
            var exit = Vector2Int.FloorToInt(GameObject.FindGameObjectWithTag("Finish").transform.position);
            var seen = new HashSet<Vector2Int> { Vector2Int.FloorToInt(Find<NetworkStartPosition>().transform.position) };
            var todo = new Queue<Vector2Int>(seen);
            // Breadth-first flood fill from the start cell over up, down, left and right
            // neighbours inside the tilemap's grid bounds, entering only cells whose brush id is
            // not 1; seen.Add doubles as the visited test, so each cell is queued at most once.
            while (todo.Count > 0)
            {
                var cell = todo.Dequeue();
                foreach (var next in new[] { Vector2Int.up, Vector2Int.down, Vector2Int.left, Vector2Int.right }.Select(d => cell + d))
                    if (next.x >= ground.MinGridX && next.x < ground.MaxGridX && next.y >= ground.MinGridY && next.y < ground.MaxGridY &&
                        Tileset.GetBrushIdFromTileData(ground.GetTileData(next.x, next.y)) != 1 && seen.Add(next))
                        todo.Enqueue(next);
            }
            // The floored Finish position must be among the cells the fill reached.
            Assert.Contains(exit, seen);
        }
    }

    /// <summary>
    /// The Generator packages are posted before the Generator scene loads, after Home has been
    /// loaded, so each call builds from the given complexity and seed.
    /// </summary>
    static string Generate(int complexity, int seed)
    {
        Load("Home", 5);
        Mail.AddPackage("Generator", "Complexity", complexity);
        Mail.AddPackage("Generator", "Seed", seed);
        Load("Generator", 5);
        return Map();
    }

    /// <summary>
    /// Row by row from MinGridY, each row left to right, brush ids joined by commas: a 2×2 grid
    /// gives (x0,y0),(x1,y0),(x0,y1),(x1,y1) as four comma-separated ids.
    /// </summary>
    static string Map()
    {
        var ground = Find<TilemapGroup>().FindTilemapByName("Ground");
        return string.Join(",", Enumerable.Range(ground.MinGridY, ground.GridHeight).SelectMany(y =>
            Enumerable.Range(ground.MinGridX, ground.GridWidth).Select(x => Tileset.GetBrushIdFromTileData(ground.GetTileData(x, y)))));
    }
}
