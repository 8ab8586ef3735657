using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    static T Find<T>() where T : Object => Object.FindFirstObjectByType<T>();

    static List<Tetrimino> Pieces() => Scene.Objects.Select(o => o.GetComponent<Tetrimino>()).Where(t => t).ToList();

    [Fact]
    public void StartShowsAnEmptyBoardOnePieceFivePreviewsAndZeroes()
    {
        Player.SetUp();
        Player.Run(2);
        Assert.Equal(Enumerable.Repeat(new string('_', 10), 20), Find<Game_manager>().grid.Select(r => string.Concat(r)));
        Board board = Find<Board>();
        Assert.Equal(20, board.grid.Count);
        Assert.All(board.grid, row => Assert.Equal(10, row.Count(c => c.GetComponent<SpriteRenderer>().color.a == 0)));
        Assert.Equal(new Vector2Int(3, 0), Assert.Single(Pieces()).pos);
        string screen = Player.Screen();
        Assert.Matches("next [iojlszt]( [iojlszt]){4}\n", screen);
        Assert.Contains("score 0000000\nlevel 0000000\nlines 0000000\n", screen);
    }
}
