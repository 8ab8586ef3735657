/*
 * Controls one falling piece. pos is the board cell of its shape's top-left corner, block_grid is
 * its current shape, and Check decides every move, fall and rotation. Update runs timed movement
 * and gravity, counts lock time while the row below is blocked, and handles hold, hard drop and
 * rotation. On locking, the piece writes itself into Game_manager.grid and Board, clears lines,
 * asks Next_Tetrimino for the next piece and destroys itself.
 */
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;

public class Tetrimino : MonoBehaviour
{
    public Vector2Int pos;
    [SerializeField] List<List<char>> block_grid = new List<List<char>>();

    private Transform Clone_Folder;
    [SerializeField] private Data data;
    [SerializeField] private Game_manager  game_Manager;
    [SerializeField] private Tetrimino  tetrimino;
    [SerializeField] private Next_Tetrimino next_Tetrimino;
    [SerializeField] private Board board;
    [SerializeField] private Hold hold;
    private Check check;
    /// <summary>
    /// Net quarter turns, +1 for each Z turn and -1 for each X turn. It is used only for the
    /// sprite's rotation.
    /// </summary>
    [SerializeField] private int rotate_times;
    /// <summary>
    /// Lock-timer resets left, 15 at the start. Moving or rotating while the timer runs spends one,
    /// and once it reaches zero the timer keeps running.
    /// </summary>
    [SerializeField] private int reset_lock_times;
    [SerializeField] private int tetrimino_type;
    private float lock_delay;  // 着地後的休息時間（秒）
    private float move_delay;  // 移动方块的时间间隔，单位：秒
    private float fall_delay;  // 下降延迟（秒）
    [SerializeField] private float lock_time;
    private float move_time; 
    private float fall_time;
    private bool lock_flag; 
    private bool locked;  // Set by LockBlock and Hold; nothing else in that Update acts on the piece.

    private float time;
    void Start()
    {

        pos = new Vector2Int(3,0);
        data = FindFirstObjectByType<Data>(); 
        check = FindFirstObjectByType<Check>(); 
        game_Manager = FindFirstObjectByType<Game_manager>(); 
        tetrimino = FindFirstObjectByType<Tetrimino>();
        board = FindFirstObjectByType<Board>();
        next_Tetrimino = FindFirstObjectByType<Next_Tetrimino>();
        hold = FindFirstObjectByType<Hold>();
        Clone_Folder = FindFirstObjectByType<Tetrimino_Spawner>().Clone_Folder;
        lock_delay = 0.5f;  // 着地後的休息時間（秒）
        move_delay = 0.1f;  // 移动方块的时间间隔，单位：秒
        // Gravity interval in seconds: 1.5 at level 1 and 0.75 at level 6, since 1.5 / (1 + 0.2 *
        // 5) = 0.75.
        fall_delay = (float)(1.5/(1+0.2*(game_Manager.level-1)));
        lock_time = 0;
        move_time = 0;
        fall_time =0;
        lock_flag = false;
        rotate_times=0;
        reset_lock_times=15;

        this.transform.position=
        new Vector2((-96+pos.x*32-(block_grid.Count/4^1)*16),
            (320-pos.y*32-64-(block_grid.Count/4^1)*16));
        if (tetrimino)
        {
            Debug.Log("Tetromino object found: " + tetrimino.name);
        }

        //取得方塊類別
        switch(tetrimino.name[0]){
            case('i'):{tetrimino_type=0;break;}
            case('o'):{tetrimino_type=1;break;}
            case('l'):{tetrimino_type=2;break;}
            case('j'):{tetrimino_type=3;break;}
            case('s'):{tetrimino_type=4;break;}
            case('z'):{tetrimino_type=5;break;}
            case('t'):{tetrimino_type=6;break;}
        }
        
        Debug.Log("Tetrimino_type:"+tetrimino_type);
        // This is a shared reference into Data. Rotations build new lists, so the stored shapes
        // are not changed.
        block_grid=data.blocks_grid[tetrimino_type];
        PrintGrid(block_grid);
        
    }
   
    void Update()
    {   
        time = Time.deltaTime;
        fall_time += time;
        move_time += time;

        if (lock_flag)  // 當方塊接觸到底部或其他方塊時
        {
            lock_time += time;  // 累加時間
        }
        // 控制方块的移动
        if (move_time >= move_delay)
        {
            move_time = 0;
            Movement();
        }

        //方块下落
        if (fall_time >= fall_delay) // 下降時間到了
        {
            fall_time = 0;
            Fall();
        }
        if (locked) return;
        
        

        // 锁定方块
        if (lock_time > lock_delay)
        {   
            lock_time = 0;
            LockBlock();
        }
        if (locked) return;
        
        if(Input.GetKeyDown(KeyCode.C) || Input.GetKeyDown(KeyCode.LeftShift)){
            if(game_Manager.hold_flag){Hold();}
        }
        if (locked) return;
        // (block_grid.Count/4^1) evaluates as (Count / 4) XOR 1: 0 for a 4x4 shape and 1 for a 3x3
        // shape, which adds a half-cell shift. With pos (3, 0), a 3x3 piece is drawn at (-16, 272)
        // and a 4x4 piece at (0, 288).
        this.transform.position=
        new Vector2((pos.x*32-(block_grid.Count/4^1)*16-96),
            (288-pos.y*32-(block_grid.Count/4^1)*16));
       

        //快速落下
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Steps down until the shape no longer fits, then backs up one row to the last legal
            // spot. LockBlock then finds the row below blocked and locks at once.
            Vector2Int fastPos = pos;
            while (check.check_pos(fastPos, tetrimino_type, block_grid))
            {
                fastPos.y += 1;
            }
            fastPos.y -= 1;
            pos = fastPos;
            LockBlock();
            if (locked) return;
        }

        //旋轉
        if (Input.GetKeyDown(KeyCode.X))
        {
            List<List<char>> rotated = RotateRight(block_grid);
            if (check.check_pos(pos, tetrimino_type, rotated))
            {
                block_grid = rotated;
                rotate_times--;
                Debug.Log("順時針旋轉 90°:");
                PrintGrid(block_grid);

                // A successful rotation while the lock timer runs restarts the timer and spends
                // one reset. The Z rotation below follows the same rule.
                if(lock_time!=0 && reset_lock_times > 0){reset_lock_times--;lock_time=0;}
            }
        }

        if (Input.GetKeyDown(KeyCode.Z))
        {
            List<List<char>> rotated = RotateLeft(block_grid);
            if (check.check_pos(pos, tetrimino_type, rotated))
            {
                block_grid = rotated;
                rotate_times++;
                Debug.Log("逆時針旋轉 90°:");
                PrintGrid(block_grid);

                if(lock_time!=0 && reset_lock_times > 0){reset_lock_times--;lock_time=0;}
            }
        }

        // C# % keeps the sign, so the count stays between -3 and 3. A positive z angle turns the
        // sprite counterclockwise, matching Z.
        rotate_times%=4;
        transform.rotation=Quaternion.Euler(0, 0, 90*rotate_times);
    }

    // 順向旋轉矩陣 90° 的函數
    List<List<char>> RotateRight(List<List<char>> grid)
    {
        int n = grid.Count;
        List<List<char>> rotated = new List<List<char>>();

        // 初始化新的旋轉後的網格
        for (int i = 0; i < n; i++)
        {
            rotated.Add(new List<char>());
            for (int j = 0; j < n; j++)
            {
                rotated[i].Add('_');  // 默認填充為'_'，表示空位
            }
        }

        // 執行順時針旋轉 90°
        for (int i = 0; i < n; i++)
        {
            for (int j = 0; j < n; j++)
            {
                // Row i, column j moves to row j, column n-1-i. In a 3x3, the top-left (0,0) goes
                // to the top-right (0,2).
                rotated[j][n - 1 - i] = grid[i][j];  // 互相對應
            }
        }

        return rotated;
    }

    // 逆向旋轉矩陣 90° 的函數
    List<List<char>> RotateLeft(List<List<char>> grid)
    {
        int n = grid.Count;
        List<List<char>> rotated = new List<List<char>>();

        // 初始化新的旋轉後的網格
        for (int i = 0; i < n; i++)
        {
            rotated.Add(new List<char>());
            for (int j = 0; j < n; j++)
            {
                rotated[i].Add('_');  // 默認填充為'_'，表示空位
            }
        }

        // 執行逆時針旋轉 90°
        for (int i = 0; i < n; i++)
        {
            for (int j = 0; j < n; j++)
            {   
                // Row i, column j moves to row n-1-j, column i. In a 3x3, the top-left (0,0) goes
                // to the bottom-left (2,0).
                rotated[n - 1 - j][i] = grid[i][j]; 
            }
        }

        return rotated;
    }



    // 打印旋轉後的網格
    private void PrintGrid(List<List<char>> grid)
    {
        string result = "";
        for (int i = 0; i < grid.Count; i++)
        {
            for (int j = 0; j < grid[i].Count; j++)
            {
                result +=grid[i][j].ToString()+ " ";
            }
            result+="|\n";
        }
        result +="--------------------------";
        Debug.Log(result);  // 使用 Unity Debug.Log 來輸出
    }

    private void Fall()
    {
        Vector2Int testPos = pos;
        testPos.y += 1;  // 塊每次下降一格
        if (check.check_pos(testPos, tetrimino_type, block_grid))
        {
            pos = testPos;
            // A successful fall always clears the lock timer, but it spends a reset only if the
            // timer had started.
            if(lock_time!=0 && reset_lock_times > 0){reset_lock_times--;}
            lock_time = 0;             // 如果位置合法，更新方块位置
        }
        else if (lock_time >= lock_delay)
        {
            LockBlock();  // 在這裡將方塊固定到網格中
        }
        // Update counts lock time only while this flag says the row below the shape is blocked.
        lock_flag = !check.check_pos(new Vector2Int(pos.x,pos.y+1),tetrimino_type,block_grid);
    }

    private void Movement()
    {
        Vector2Int newPos = pos;

        // 檢查鍵盤輸入
        if (Input.GetKey(KeyCode.DownArrow))
        {
            newPos.y += 1;  // 向下移動
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            newPos.x += 1;  // 向右移動
        }
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            newPos.x -= 1;  // 向左移動
        }

        // 檢查新的位置是否合法
        if (check.check_pos(newPos, tetrimino_type, block_grid))
        {   
            // Only a real change of position while the lock timer runs resets the timer and spends
            // a reset.
            if(pos!=newPos && lock_time!=0 && reset_lock_times > 0){reset_lock_times--;lock_time=0;}        // 如果位置合法，更新方块位置
            pos = newPos;                 
        }
        

        newPos.y+=1;
        lock_flag = !check.check_pos(newPos,tetrimino_type,block_grid);
    }

    private void LockBlock()
    {   
        game_Manager.hold_flag = true;
        // Locks only if the shape cannot move one row further down. Otherwise the call does
        // nothing more.
        if (!check.check_pos(new Vector2Int(pos.x,pos.y+1),tetrimino_type,block_grid))
        { 
            // 固定方塊 
            Debug.Log(tetrimino.name);
            Debug.Log("Before:");
            PrintGrid(game_Manager.grid);
            for (int i = 0; i < block_grid.Count; i++)
            {
                for (int j = 0; j < block_grid[i].Count; j++)
                {
                    if(block_grid[i][j]!='_')
                    {
                        // The grid stores the piece's name letter. Check and IsRowFull only test
                        // whether a cell is not '_'.
                        game_Manager.grid[pos.y+i][pos.x+j]=tetrimino.name[0];
                        board.SetBlock(i+pos.y,j+pos.x,tetrimino_type);
                    }
                }
            }

            game_Manager.CheckAndClearLines();

            
            
            PrintGrid(game_Manager.grid);
            
            

            //產生新的Tetrimino
            next_Tetrimino.Spawn();
            Destroy(gameObject);
            // Destroy takes effect only at the end of the frame, so this flag is what stops the
            // remaining Update steps.
            locked = true;

            
        }
    }

    private void Hold(){
        // hold_flag stays false until the next LockBlock, which allows one hold per piece.
        locked = true;
        game_Manager.hold_flag = false;
        //交換
        int temp=hold.type; 
        hold.type=tetrimino_type;
        tetrimino_type=temp;
        hold.Swap();
        //生成下一塊
        if(tetrimino_type!=-1){
            Vector3 spawnPosition = new Vector3(0, 0, 0);
            Instantiate(data.prefabs[tetrimino_type],spawnPosition,quaternion.identity,Clone_Folder);
        }
        else{
            
            next_Tetrimino.Spawn();
        } 

        //消滅自己
        Destroy(gameObject);
    }
}
