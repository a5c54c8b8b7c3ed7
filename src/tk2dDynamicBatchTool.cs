/*
 * Combines sprites that share a figure ID into one mesh per ID, so each group renders as a single
 * object. _Batch registers a sprite under its ID and hides the sprite's own renderer. For the
 * first sprite of an ID, it also creates a holder object with a MeshFilter and MeshRenderer. Every
 * LateUpdate rebuilds each holder's mesh from the current world matrices of its sprites. Awake
 * stores the instance in a static field.
 */
using System.Collections.Generic;
using UnityEngine;

public class tk2dDynamicBatchTool : MonoBehaviour
{
    private static tk2dDynamicBatchTool s_instance;
    /// <summary>
    /// Both dictionaries share their keys, because _Batch adds an ID to both. This lets LateUpdate
    /// index m_spriteDic with every key of m_batchObjDic.
    /// </summary>
    private Dictionary<int, GameObject> m_batchObjDic = new Dictionary<int, GameObject>();
    private Dictionary<int, List<tk2dSprite>> m_spriteDic = new Dictionary<int, List<tk2dSprite>>();

    private void Awake()
    {
        s_instance = this;
    }

    private void Start()
    {
    }

    private void LateUpdate()
    {
        // Rebuilt every frame, after the sprites have moved.
        foreach (KeyValuePair<int, GameObject> kv in m_batchObjDic)
        {
            // Runs in LateUpdate, after sprites have moved this frame, so the combined mesh
            // matches their latest positions.
            UpdateBatchObject(kv.Value, m_spriteDic[kv.Key]);
        }
    }

    public void _Batch(int figureID, tk2dSprite sprite)
    {
        if (!m_spriteDic.ContainsKey(figureID))
        {
            m_spriteDic.Add(figureID, new List<tk2dSprite>());
        }
        m_spriteDic[figureID].Add(sprite);

        if (!m_batchObjDic.ContainsKey(figureID))
        {
            GameObject batchObj = new GameObject("Batch Sprite");
            InitBatchGameObject(batchObj, sprite.GetComponent<MeshRenderer>().sharedMaterial);
            m_batchObjDic.Add(figureID, batchObj);
        }

        // The sprite stays alive and keeps its mesh; only its own drawing is switched off, since
        // the holder draws a copy.
        sprite.GetComponent<MeshRenderer>().enabled = false;
    }

    private void UpdateBatchObject(GameObject gObj, List<tk2dSprite> sprites)
    {
        // A registered list always has at least one sprite, because an ID gets its list together
        // with its first sprite.
        CombineInstance[] combines = new CombineInstance[sprites.Count];
        for (int i = 0; i < sprites.Count; i++)
        {
            CombineInstance combine = new CombineInstance();
            combine.mesh = sprites[i].GetComponent<MeshFilter>().sharedMesh;
            combine.transform = sprites[i].transform.localToWorldMatrix;
            combines[i] = combine;
        }

        // The same Mesh instance is cleared and refilled rather than replaced. With mergeSubMeshes
        // and world matrices, all sprites become one submesh in world space, which lines up
        // because the holder was created at the origin with no parent.
        Mesh mesh = gObj.GetComponent<MeshFilter>().sharedMesh;
        mesh.Clear();
        mesh.CombineMeshes(combines, true, true);
        gObj.GetComponent<MeshFilter>().sharedMesh = mesh;

        // Fills in a material only when none was set at creation, taking it from the first sprite.
        if (!gObj.GetComponent<MeshRenderer>().sharedMaterial)
        {
            gObj.GetComponent<MeshRenderer>().sharedMaterial = sprites[0].GetComponent<MeshRenderer>().sharedMaterial;
        }
    }

    private void InitBatchGameObject(GameObject obj, Material mat)
    {
        obj.AddComponent<MeshFilter>().sharedMesh = new Mesh();
        obj.AddComponent<MeshRenderer>().sharedMaterial = mat;
    }

    public static void Batch(int figureID, tk2dSprite sprite)
    {
    }
}
