using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    static T Find<T>() where T : Object => Object.FindFirstObjectByType<T>();

    static void NewGame(int seed)
    {
        Random.InitState(seed);
        Player.SetUp();
    }

    static int Cells() => Find<Game_manager>().grid.Sum(row => row.Count(c => c != '_'));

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

    [Fact]
    public void APieceThatHasLockedDoesNothingMoreOnThatFrame()
    {
        NewGame(1);
        int lockFrame = 0;
        do
        {
            Player.Run(1);
            lockFrame++;
        } while (Cells() == 0);
        // The frame on which the piece locks by itself, with Space or C held from then on.
        foreach (KeyCode key in new[] { KeyCode.Space, KeyCode.C })
        {
            NewGame(1);
            Player.Run(lockFrame - 1);
            Player.Run(1, key);
            Assert.Single(Pieces());
            Assert.Equal(4, Cells());
            Assert.Equal(-1, Find<Hold>().type);
        }
        // At level 11 the fall interval is the lock delay: Fall locks on the frame the lock check would.
        NewGame(1);
        Find<Game_manager>().level = 11;
        do Player.Run(1); while (Cells() == 0);
        Assert.Single(Pieces());
        Assert.Equal(4, Cells());
    }
}
