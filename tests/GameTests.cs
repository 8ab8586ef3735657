using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    static T Find<T>() where T : Object => Object.FindFirstObjectByType<T>();

    static void NewGame(int seed)
    {
        Random.InitState(seed);
        Player.SetUp();
    }

    static int Cells() => Find<Game_manager>().grid.Sum(row => row.Count(c => c != '_'));

    static string Row(int y) => string.Concat(Find<Game_manager>().grid[y]);

    // The last rows of the board as the player draws it.
    static string Bottom(int rows) => string.Join("\n", Player.Screen().TrimEnd().Split('\n').TakeLast(rows));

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
        Assert.Matches("next( [iojlszt]){5}\n", screen);
        Assert.Contains("score 0000000\nlevel 0000000\nlines 0000000\n", screen);
    }

    [Fact]
    public void APieceThatHasLockedDoesNothingMoreOnThatFrame()
    {
        // The O of game 1 locks by itself on frame 1952; here Space or C is pressed on that frame.
        foreach (KeyCode key in new[] { KeyCode.Space, KeyCode.C })
        {
            NewGame(1);
            Player.Run(1951);
            Player.Run(1, key);
            Assert.Single(Pieces());
            Assert.Equal(4, Cells());
            Assert.Equal(-1, Find<Hold>().type);
        }
        // At level 11 a fall takes 0.5 s, as the lock delay: 30 frames after it lands on frame 511,
        // Fall locks the piece on the frame that the lock check would too.
        NewGame(1);
        Find<Game_manager>().level = 11;
        Player.Run(541);
        Assert.Single(Pieces());
        Assert.Equal(4, Cells());
    }

    [Fact]
    public void GravityDropsThePieceEachFallIntervalAndLocksItHalfASecondAfterItLands()
    {
        NewGame(1); // an O, in rows 1-2 of its box
        Player.Run(113); // started on frame 2; at level 0 a fall takes 1.875 s, 113 frames
        Tetrimino piece = Assert.Single(Pieces());
        Assert.Equal(new Vector2Int(3, 0), piece.pos);
        Player.Run(1);
        Assert.Equal(new Vector2Int(3, 1), piece.pos);
        Player.Run(16 * 113);
        Assert.Equal(new Vector2Int(3, 17), piece.pos); // landed on frame 1922
        Player.Run(29);
        Assert.Equal(0, Cells());
        Player.Run(1);
        Assert.Equal("____oo____", Row(18));
        Assert.Equal("____oo____", Row(19));
        Assert.Equal("....##....\n....##....", Bottom(2));
        Player.Run(1);
        Assert.Equal(new Vector2Int(3, 0), Assert.Single(Pieces()).pos);
    }

    [Fact]
    public void HeldArrowsMoveACellEachTenthOfASecondUntilAWallOrABlock()
    {
        NewGame(1); // an O in columns 4-5 of rows 1-2
        Player.Run(2);
        Tetrimino piece = Assert.Single(Pieces());
        Find<Game_manager>().grid[1][3] = 'j';
        Player.Run(6, KeyCode.LeftArrow);
        Assert.Equal(new Vector2Int(3, 0), piece.pos);
        Player.Run(6, KeyCode.DownArrow);
        Assert.Equal(new Vector2Int(3, 1), piece.pos);
        Player.Run(12, KeyCode.LeftArrow);
        Assert.Equal(new Vector2Int(1, 1), piece.pos);
        // The empty first column of its box may stand past the wall, the O itself may not.
        Player.Run(60, KeyCode.LeftArrow);
        Assert.Equal(new Vector2Int(-1, 1), piece.pos);
    }

    [Fact]
    public void XTurnsClockwiseAndZCounterClockwiseWhereTheShapeFits()
    {
        NewGame(5); // a T
        Player.Run(2);
        Player.Run(1, KeyCode.X);
        Find<Game_manager>().grid[1][3] = 'j'; // where a second turn would put a cell
        Player.Run(1);
        Player.Run(1, KeyCode.X);
        Player.Run(1, KeyCode.Space);
        Assert.Equal(new[] { "____t_____", "____tt____", "____t_____" }, new[] { Row(17), Row(18), Row(19) });

        NewGame(5);
        Player.Run(2);
        Player.Run(1, KeyCode.Z);
        Player.Run(60, KeyCode.RightArrow);
        Player.Run(1, KeyCode.X); // would put a cell past the right wall
        Player.Run(1, KeyCode.Space);
        Assert.Equal(new[] { "_________t", "________tt", "_________t" }, new[] { Row(17), Row(18), Row(19) });
    }

    [Fact]
    public void SpaceDropsThePieceOntoWhatIsBelowAndLocksItAtOnce()
    {
        NewGame(1);
        Player.Run(2);
        Find<Game_manager>().grid[10][5] = 'j';
        char next = Player.Screen().Split("next ")[1][0];
        Player.Run(1, KeyCode.Space);
        Assert.Equal("____oo____", Row(8));
        Assert.Equal("____oo____", Row(9));
        Assert.Equal(next, Assert.Single(Pieces()).name[0]);
    }

    [Fact]
    public void HoldKeepsThePieceOncePerPieceAndSwapsItBackAfterALock()
    {
        NewGame(1); // an O, then i t z l s
        Player.Run(2);
        Player.Run(1, KeyCode.C);
        Player.Run(1);
        Assert.Equal(1, Find<Hold>().type);
        Assert.Contains("hold o\n", Player.Screen());
        Tetrimino piece = Assert.Single(Pieces());
        Assert.Equal('i', piece.name[0]);
        Player.Run(1, KeyCode.LeftShift);
        Assert.Same(piece, Assert.Single(Pieces()));
        Assert.Equal(1, Find<Hold>().type);
        Player.Run(1, KeyCode.Space);
        Player.Run(1);
        Player.Run(1, KeyCode.C);
        Player.Run(1);
        Assert.Equal(6, Find<Hold>().type);
        Assert.Contains("hold t\n", Player.Screen());
        Tetrimino back = Assert.Single(Pieces());
        Assert.Equal('o', back.name[0]);
        Assert.Equal(new Vector2Int(3, 0), back.pos);
    }

    // Sets the cells of a row that are not '_' in both grids, as a lock does.
    static void Fill(int y, string row)
    {
        for (int x = 0; x < 10; x++)
        {
            if (row[x] != '_')
            {
                Find<Game_manager>().grid[y][x] = row[x];
                Find<Board>().SetBlock(y, x, 3);
            }
        }
    }

    // Game 14 starts with an I: turned once, it stands in column 5 and drops into rows 16-19.
    static void DropUprightI()
    {
        Player.Run(1, KeyCode.X);
        Player.Run(1, KeyCode.Space);
        Player.Run(1);
    }

    [Fact]
    public void FullRowsVanishAndTheRowsAboveMoveDown()
    {
        NewGame(14);
        Player.Run(2);
        Fill(16, "j_________");
        Fill(17, "jjjjj_jjjj");
        Fill(18, "j_________");
        Fill(19, "jjjjj_jjjj");
        DropUprightI();
        Assert.Equal(new[] { "__________", "j____i____", "j____i____" }, new[] { Row(17), Row(18), Row(19) });
        Assert.Equal("..........\n#....#....\n#....#....", Bottom(3));
        Assert.Contains("lines 0000002\n", Player.Screen());
    }

    [Fact]
    public void TheNextQueueShowsFiveAndEverySevenPiecesAreTheSevenShapes()
    {
        NewGame(2);
        Player.Run(2);
        string letters = "";
        for (int i = 0; i < 14; i++)
        {
            string screen = Player.Screen();
            Assert.Matches("next( [iojlszt]){5}\n", screen);
            letters += Assert.Single(Pieces()).name[0];
            Find<Game_manager>().grid = Find<Game_manager>().grid.Select(row => row.Select(_ => '_').ToList()).ToList();
            Player.Run(1, KeyCode.Space);
            Player.Run(1);
            Assert.Equal(screen.Split("next ")[1][0], Assert.Single(Pieces()).name[0]);
        }
        Assert.Equal("ijlostz", string.Concat(letters[..7].Order()));
        Assert.Equal("ijlostz", string.Concat(letters[7..].Order()));
    }

    [Fact]
    public void MovesAndTurnsOnTheGroundRestartTheLockDelayFifteenTimesAtMost()
    {
        NewGame(1); // an O, in rows 1-2, standing on blocks in row 3
        Player.Run(2);
        Find<Game_manager>().grid[3][4] = Find<Game_manager>().grid[3][5] = 'j';
        // Each 6 frames a turn, then a move on the fifth frame: from frame 9 on each restarts the
        // delay, the fifteenth on frame 51, so the piece locks 0.5 s later, on frame 81.
        for (int k = 0; k < 13; k++)
        {
            Player.Run(1, KeyCode.X);
            Player.Run(5, k % 2 == 0 ? KeyCode.LeftArrow : KeyCode.RightArrow);
        }
        Assert.Equal(2, Cells());
        Player.Run(1);
        Assert.Equal(6, Cells());
    }

    [Fact]
    public void AFullRowThatMovesDownIntoAClearedRowIsClearedToo()
    {
        NewGame(14);
        Player.Run(2);
        Fill(17, "j_________");
        Fill(18, "jjjjj_jjjj");
        Fill(19, "jjjjj_jjjj");
        DropUprightI();
        Assert.Equal(new[] { "_____i____", "j____i____" }, new[] { Row(18), Row(19) });
        Assert.Equal(".....#....\n#....#....", Bottom(2));
    }
}
