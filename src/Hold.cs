/*
 * Shows the held piece type at a fixed screen spot. Type is -1 until something is held, and Swap
 * replaces the shown preview with a script-less prefab.
 */
using Unity.Mathematics;
using UnityEngine;

public class Hold : MonoBehaviour
{   
    [SerializeField] private GameObject cell;
    [SerializeField] private Transform Clone_Folder;
     [SerializeField] private Data data;

    public int type;

    
    void Start()
    {   
        data = FindFirstObjectByType<Data>(); 
        type = -1;
    }

    void Update()
    {
        
    }

    public void Swap(){
        
        Destroy(cell);
        int x=-240;
        int y=224;
        int i;
        // The o type (1) is not lowered. Every other type is drawn 16 units lower.
        if(type==1){i=0;}
        else{i=1;}
        Vector3Int pos =new Vector3Int(x,y-i*16);
        cell = Instantiate(data.prefabs_no_script[type],pos,quaternion.identity,Clone_Folder);
    }
}
