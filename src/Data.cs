/*
 * Holds the shared setup that the other components read: piece prefabs with and without the piece
 * script, the board size w by h, and blocks_grid, the seven piece shapes as square character
 * matrices built in Start. Shape index 0 to 6 stands for i, o, l, j, s, z and t, the same order
 * that Board colors and the bag numbers use.
 */
using System.Collections.Generic;
using UnityEngine;

public class Data : MonoBehaviour
{
    [SerializeField] public List<GameObject> prefabs = new List<GameObject>();
    [SerializeField] public List<GameObject> prefabs_no_script = new List<GameObject>();
    public List<List<List<char>>> blocks_grid = new List<List<List<char>>>();
    public int w = 10;
    public int h = 20;

    private void Start()
    {   
        // Types 0 and 1 (i and o) get 4x4 matrices, and types 2 to 6 get 3x3. Tetrimino uses this
        // size to pick its half-cell drawing offset and rotates the whole square.
        for (int i = 0; i < 2; i++)
        {
            blocks_grid.Add(new List<List<char>>());
            for (int j = 0; j < 4; j++)
            {
                blocks_grid[i].Add(new List<char>());
                for (int k = 0; k < 4; k++)
                {
                    blocks_grid[i][j].Add('_');
                }
            }
        }
        for (int i = 2; i < 7; i++)
        {
            blocks_grid.Add(new List<List<char>>());
            for (int j = 0; j < 3; j++)
            {
                blocks_grid[i].Add(new List<char>());
                for (int k = 0; k < 3; k++)
                {
                    blocks_grid[i][j].Add('_');
                }
            }
        }

        for (int i = 0; i < 4; i++)
        {
            // The i piece lies flat in row 1 of its 4x4 square, and the o piece fills the center
            // 2x2.
            blocks_grid[0][1][i]='i';
        }

        for (int j = 1; j < 3; j++)
        {
            for (int i = 1; i < 3; i++)
            {
                blocks_grid[1][j][i]='o';
            }
        }

        blocks_grid[2][0][2] = 'l';
        blocks_grid[2][1][0] = 'l';
        blocks_grid[2][1][1] = 'l';
        blocks_grid[2][1][2] = 'l';

        blocks_grid[3][0][0] = 'j';
        blocks_grid[3][1][0] = 'j';
        blocks_grid[3][1][1] = 'j';
        blocks_grid[3][1][2] = 'j';


        blocks_grid[4][0][1] = 's';
        blocks_grid[4][0][2] = 's';
        blocks_grid[4][1][0] = 's';
        blocks_grid[4][1][1] = 's';


        blocks_grid[5][0][0] = 'z';
        blocks_grid[5][0][1] = 'z';
        blocks_grid[5][1][1] = 'z';
        blocks_grid[5][1][2] = 'z';

        blocks_grid[6][0][1] = 't';
        blocks_grid[6][1][0] = 't';
        blocks_grid[6][1][1] = 't';
        blocks_grid[6][1][2] = 't';

        

    
    }

    private void Update()
    {
        

    
    }

}
