/*
 * Keeps the logical game state: a height-by-width character grid in which '_' is empty and row 0
 * is the top, the seven-piece bag, the hold permission flag, and the score, lines and level
 * counters shown in the UI. Start builds the grid from Data's size and spawns the first piece from
 * the bag. After that, locking pieces write into grid and call CheckAndClearLines, which keeps
 * Board's sprite rows in step.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq; 
using TMPro;

public class Game_manager : MonoBehaviour
{
    Data data;

    [SerializeField] private Board board;

    [SerializeField] private Tetrimino_Spawner Tetrimino_Spawner; 

    [SerializeField] private TMP_Text score_Text;
    [SerializeField] private TMP_Text lines_Text;
    [SerializeField] private TMP_Text level_Text;

    [SerializeField] private TMP_Text gameOver_ScoreText;
    [SerializeField] private TMP_Text gameOver_BestScoreText;

    [SerializeField] public int level;
    [SerializeField] public int lines;
    [SerializeField] public int score;

    public bool hold_flag=true;

    public int width;      // 遊戲棋盤寬
    public int height;     // 遊戲棋盤高

    public List<List<char>> grid; // 遊戲棋盤狀態

    [SerializeField] public List<int> bag = new List<int>(); // bag7

    void Start()
    {   
        bag.Clear();
        bag = random_bag();
        board = FindFirstObjectByType<Board>();
        data = FindFirstObjectByType<Data>(); 
         // 使用 Data 中的 w 和 h 來初始化棋盤大小
        width = data.w; // 設置棋盤的寬度
        height = data.h; // 設置棋盤的高度
        // 初始化棋盤 grid
        grid = new List<List<char>>();
        for (int y = 0; y < height; y++)
        {
            grid.Add(new List<char>());
            for (int x = 0; x < width; x++)
            {
                grid[y].Add('_'); // '_' 表示空棋盤
            }
        }
         // 產生第一個 Tetrimino
         Tetrimino_Spawner.SpawnPrefab(bag[0],new Vector2(0,0));
         // The used bag entry is removed so that Next_Tetrimino continues from the one after it.
         bag.RemoveAt(0);
    }

    void Update()
    {   
        if(bag.Count==0){
            bag = random_bag();
        }

        // Pads each counter to seven digits, so a score of 42 reads "0000042".
        score_Text.text= score.ToString().PadLeft(7, '0');
        level_Text.text= level.ToString().PadLeft(7, '0');
        lines_Text.text= lines.ToString().PadLeft(7, '0');
    }

    private void PrintGrid()
    {
        string result = "Current grid:\n";

        for (int i = 0; i < grid.Count; i++)
        {
            for (int j = 0; j < grid[i].Count; j++)
            {
                result += grid[i][j].ToString()+ " ";
            }
            result += "\n";
        }

        Debug.Log(result); // 使用 Unity Debug.Log 來顯示結果
    }

    public void CheckAndClearLines()
    {
        for (int y = height - 1; y >= 0; y--)
        {
            if (IsRowFull(y))
            {
                lines++;
                // 如果這一列是完整的，將它清除並將上面的方塊下移
                grid.RemoveAt(y); // 移除整列

                // 在最頂部新增一列空行
                List<char> newRow = new List<char>();
                for (int i = 0; i < width; i++)
                {
                    newRow.Add('_'); // 空行
                }
                // Adding an empty row on top after each removal keeps grid at height rows, so
                // IsRowFull and Check can go on indexing every row.
                grid.Insert(0, newRow); // 在顶部添加新的一列

                // Board removes and re-adds its own row in the same way, so both grids stay
                // aligned row for row.
                board.ClearRow(y);
                // Cancels the loop's decrement so the same index is tested again, because it now
                // holds the row that was above. With full rows at 18 and 19, both are found at
                // index 19.
                y++;
            }
        }
    }

    private bool IsRowFull(int row)
    {
        for (int x = 0; x < width; x++)
        {
            if (grid[row][x] == '_') // '_' 代表空位
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns 0 to 6 in random order, each exactly once, by sorting on a random key.
    /// </summary>
    public List<int> random_bag(){
        
        return Enumerable.Range(0, 7)
                         .OrderBy(x => Random.value)
                         .ToList();  // 轉換為 List<int>
    }


}
