/*
 * Creates a playable piece from Data.prefabs at a given position under Clone_Folder, which
 * Tetrimino also uses as the parent for pieces brought back from hold.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tetrimino_Spawner : MonoBehaviour
{   
    [SerializeField] private Data data; 
    private List<GameObject> prefabs = new List<GameObject>();

    public Transform Clone_Folder;

    void Start()
    {   
        data = FindFirstObjectByType<Data>(); 
        prefabs = data.prefabs;
    }

    public void SpawnPrefab(int index, Vector2 position)
    {   
        // 安全檢查，確保 prefabs 有被初始化
        if (!data)
        {
            data = FindFirstObjectByType<Data>(); // 再次嘗試初始化
            if(prefabs.Count == 0)
            {
                prefabs = data.prefabs;
            }
        }


        // An index outside prefabs only logs a warning and creates nothing.
        if (index >= 0 && index < prefabs.Count)
        {
            Instantiate(prefabs[index], position, Quaternion.identity,Clone_Folder);
        }
        else
        {
            Debug.LogWarning("Index 超出範圍！");
        }
    }
}
