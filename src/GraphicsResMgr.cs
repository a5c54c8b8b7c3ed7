/*
 * Caches shaders by name for GetShader, seeded in Awake from the inspector-assigned array and
 * filled on demand from Shader.Find. LoadShareShader starts one coroutine per shader bundle, all
 * running at once; each downloads its bundle with WWW and only logs the name of its main asset,
 * adding nothing to the cache.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GraphicsResMgr : MonoBehaviour
{
    /// <summary>
    /// Keyed by shader.name; also receives every shader found by GetShader.
    /// </summary>
    private Dictionary<string, Shader> m_shaderDic = new Dictionary<string, Shader>();
	
    public Shader[] shaders;
    public Texture2D LogoPridetra;
	
	void Awake() 
	{
        foreach (Shader shader in shaders)
        {
            // Null entries are skipped and, for duplicate names, the first shader in the array
            // wins.
            if (shader != null && !m_shaderDic.ContainsKey(shader.name))
            {
                m_shaderDic.Add(shader.name, shader);
            }
        }
	}

    public void LoadShareShader()
    {
        Logger.LogMsg("start load shader!");
        // Bundle paths are fixed names under ResPathManager.ShaderPath; the coroutines run on this
        // component and stop if its GameObject is destroyed or deactivated.
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "Diffuse.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "fx_alphablendtint.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "fx_mask_additivetint.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "mobile_particles_additive.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "mobile_particles_alphablend.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "particles_additive.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "particles_alphablend.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "particles_alphablendpmt.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "sm_particles_alphablend.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "tk_blend_vertexcolor.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "unlit_premultiplied_colored.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "unlit_transparent_colored_two_texture.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "ngui_colormask.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "ngui_grayedmask.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "ngui_yellowmask.bundle")));
    }
    IEnumerator CoroutineShader(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        // A failed download or a bundle without a main asset logs nothing.
        if (www.isDone && www.assetBundle != null && www.assetBundle.mainAsset != null)
        {
            Logger.LogMsg(www.assetBundle.mainAsset.name);
        }
    }

    public Shader GetShader(string name)
    { 
        if(m_shaderDic.ContainsKey(name))
        {
            return m_shaderDic[name];
        }      
        
        // Only found shaders are cached, so a missing name is looked up again by Shader.Find on
        // each call and returns null.
        Shader shader = Shader.Find(name);
        if(shader != null)
        {
            m_shaderDic.Add(name, shader);
        }
        
        return shader;
    }
}
