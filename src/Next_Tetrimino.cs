/*
 * Keeps a queue of five upcoming piece types taken from Game_manager's bag, each shown as a
 * script-less preview object. Spawn hands the front type to Tetrimino_Spawner and removes its
 * preview, and Update then calls Grab to add a replacement at the back.
 */
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;

public class Next_Tetrimino : MonoBehaviour
{
    private Game_manager game_manager;
    private Tetrimino_Spawner tetrimino_Spawner;
    private Data data;
    [SerializeField] private List<int> next = new List<int>();

    private List<GameObject> prefabs = new List<GameObject>(); 

    
    private List<GameObject> next_prefab =new List<GameObject>();
    [SerializeField] private Transform Clone_Folder;

    void Start()
    {
        data = FindFirstObjectByType<Data>(); 
        game_manager =FindFirstObjectByType<Game_manager>();
        tetrimino_Spawner=FindFirstObjectByType<Tetrimino_Spawner>();
        prefabs = data.prefabs_no_script;
        while(next.Count < 5){
            Grab();
        }
    }

    // Update is called once per frame
    void Update()
    {
        while(next.Count < 5){
            Grab();
        }
    }

    private void Grab(){
        for (int k = 0; k < next_prefab.Count; k++)
        {
            GameObject a=next_prefab[k];
            // Each existing preview moves up 96 before the new one is added at the bottom, so the
            // front of the queue stays highest. With five previews, the oldest sits 4 * 96 = 384
            // above the newest.
            a.transform.position=
            new Vector2(a.transform.position.x,a.transform.position.y+96);
        }//Next 方塊上移
        // Refilling here means Grab never reads an empty bag, whatever order the Update calls run
        // in.
        if(game_manager.bag.Count==0){
            game_manager.bag = game_manager.random_bag();
        }
        next.Add(game_manager.bag[0]);
        game_manager.bag.RemoveAt(0);
        
        int x=240;
        int y=-160;
        int i;
        if(next[next.Count-1]<2){i=0;}
        else{i=1;}
        Vector3Int pos =new Vector3Int(x,y-i*16);
        GameObject obj = Instantiate(prefabs[next[next.Count-1]],pos,Quaternion.identity,Clone_Folder);
        next_prefab.Add(obj);
    }

    public void Spawn(){
        Vector2 spawnPosition = new Vector2(0,0);
        tetrimino_Spawner.SpawnPrefab(next[0],spawnPosition);
        //消除並生成下一個預製體
        next.RemoveAt(0);
        Destroy(next_prefab[0]);
        next_prefab.RemoveAt(0);
        
    }    
}
