/*
 * Tests whether a piece shape may occupy a board position. Every filled cell of the shape, offset
 * by the position, must lie inside Data's w by h bounds and over an empty '_' cell in
 * Game_manager.grid.
 */
using System.Collections.Generic;
using UnityEngine;

public class Check : MonoBehaviour
{   
    private Data data; 
    private Game_manager game_Manager;
    private void Start()
    {
        game_Manager = FindFirstObjectByType<Game_manager>();
        data = FindFirstObjectByType<Data>(); 
    }

    /// <summary>
    /// Shape row i maps to board row pos.y + i, and column j maps to pos.x + j. Empty '_' shape
    /// cells are skipped, so blank margins of a 3x3 or 4x4 shape may hang outside the board.
    /// </summary>
    public bool check_pos(Vector2Int pos,int type,List<List<char>> block_grid){
        for (int i = 0; i < block_grid.Count; i++)
        {
            for (int j = 0; j < block_grid[i].Count; j++)
            {   
                if(block_grid[i][j]!='_'){
                    if(!in_grid(i+pos.y,j+pos.x)){
                        return false;
                    }//撞牆
                    // This is reached only after the bounds test has passed, so the index stays in
                    // range.
                    if(game_Manager.grid[(i+pos.y)][(j+pos.x)]!='_'){
                        return false;
                    }//撞方塊
                }
            }
        }
        return true;
    }

    private bool in_grid(int y,int x){
        return x >= 0 && x < data.w && y >= 0 && y < data.h;
    }

    private void PrintGrid(List<List<char>> grid)
    {
        int n = grid.Count;
        Debug.Log("N:"+n);
        string result = "Current block grid:\n";

        for (int i = 0; i < n; i++)
        {
            for (int j = 0; j < n; j++)
            {
                result += grid[i][j].ToString()+ " ";
            }
            result += "\n";
        }

        Debug.Log(result); // 使用 Unity Debug.Log 來顯示結果
    }




}
