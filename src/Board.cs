/*
 * Draws the playfield as a width-by-height array of sprite cells that mirrors the character grid
 * kept by Game_manager. Cells start transparent, and SetBlock tints one cell with the color of a
 * piece type. ClearRow removes a row's cells, slides the rows above it down one cell and adds a
 * blank row on top, so grid always holds height rows with row 0 at the top of the screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class Board : MonoBehaviour
{
    public int width = 10;
    public int height = 20;
    public GameObject cellPrefab;
    public float cellSize = 32f;
    /// <summary>
    /// Indexed by piece type 0 to 6, in the same order as Data.blocks_grid and the letter mapping
    /// in Tetrimino.
    /// </summary>
    Color[] colors;
    Color32 transparent = new Color32(0, 0, 0, 0);
    public List<List<GameObject>> grid = new List<List<GameObject>>();

    void Start()
    {
        // 顏色設置
        colors = new Color[]
        {
            new Color32(0x7e, 0xca, 0xfe, 255), // I
            new Color32(0xfe, 0xd8, 0x00, 255), // O
            new Color32(0xfe, 0x6a, 0x00, 255), // L
            new Color32(0x7e, 0x92, 0xfe, 255), // J
            new Color32(0xb5, 0xfe, 0x00, 255), // S
            new Color32(0xfe, 0x00, 0x00, 255), // Z
            new Color32(0xfe, 0x6d, 0xf7, 255)  // T
        };

        GenerateGrid();
    }

    void GenerateGrid()
    {
        for (int y = 0; y < height; y++)
        {
            List<GameObject> rowList = new List<GameObject>();
            for (int x = 0; x < width; x++)
            {
                // Row 0 is the top row. With cellSize 32, cell (x 0, y 0) sits at (-144, 304) and
                // cell (9, 19) sits at (144, -304).
                Vector2 pos = new Vector2((x - 4) * cellSize -16, (9-y) * cellSize+16);

                GameObject cell = Instantiate(cellPrefab, pos, Quaternion.identity, transform);
                SpriteRenderer sr = cell.GetComponent<SpriteRenderer>();
                if (sr != null)
                {
                    sr.color = transparent;
                }
                rowList.Add(cell);
            }
            grid.Add(rowList);
        }
    }

    /// <summary>
    /// Row comes before column, as in Game_manager.grid, and type picks the entry in colors.
    /// </summary>
    public void SetBlock(int y, int x,int type){
        SpriteRenderer sr =grid[y][x].GetComponent<SpriteRenderer>();
        if (sr != null)
        {
            sr.color =colors[type];
        }
    }

    public void ClearRow(int rowIndex)
    {
        if (rowIndex < 0 || rowIndex >= height)
        {
            return;
        }

        // 銷毀該列所有的棋子
        foreach (GameObject cell in grid[rowIndex])
        {
            Destroy(cell);  // 直接銷毀每個棋子
        }

        // 移除該列
        grid.RemoveAt(rowIndex);

        // 更新上方列的棋子位置
        for (int y = rowIndex - 1; y >= 0; y--)  // 從被消除列的上方開始更新
        {
            // After RemoveAt, indices 0 to rowIndex-1 are exactly the rows that were above the
            // cleared one, so each of them drops by one cellSize into the freed space.
            foreach (GameObject cell in grid[y])  // 更新每一列的棋子
            {
                // 將每個棋子下移一格，這樣它們就會佔據被消除列的空間
                cell.transform.position = new Vector2(cell.transform.position.x, cell.transform.position.y - cellSize);
            }
        }

        AddNewRow(); // 保持 grid 的高度，增加一行新的空白列
    }

    void AddNewRow()
    {
        List<GameObject> newRow = new List<GameObject>();

        // 根據 width 生成新的一行棋盤
        for (int x = 0; x < width; x++)
        {
            // Placed at the row-0 height (9 * cellSize + 16), because every older row has already
            // moved down.
            Vector2 pos = new Vector2((x - 4) * cellSize -16, 9 * cellSize + 16);  // 用 cellSize 設置格子大小
            GameObject cell = Instantiate(cellPrefab, pos, Quaternion.identity, transform);
            SpriteRenderer sr = cell.GetComponent<SpriteRenderer>();
            if (sr != null)
                sr.color = transparent;

            newRow.Add(cell);


        }

        // 插入新的一列到 grid 的頂部
        grid.Insert(0, newRow); // 插入到第0列
    }

}
