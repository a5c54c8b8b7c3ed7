/*
 * Builds and drives a layered battle backdrop: a middle sprite, three parallax background clones
 * and four foreground clones, with foreground index 3 reused as a full-screen black mask for
 * fades. Init clones the sprites from the scene object. ShowBattleMap picks scene and atlas ids by
 * battle type and wave, and fills each sprite once its atlas loads. SetBattleScenePosX scrolls the
 * layers together. The static LoadBattleMap only requests atlases ahead of time; it and
 * ShowBattleMap both store the scene id in a static field that aSceneConf reads, and Update
 * advances whichever fade a setter last started.
 */
using System;
using UnityEngine;
class BattleSceneMgr
{
    private enum SceneTexType
    {
        Fg,
        Bg,
        Mid,
    }

    GameObject m_BattleSceneRoot;
    UISprite m_BattleSceneTex;
    /// <summary>
    /// Three background clones of the middle sprite; SetBattleScenePosX moves them at per-wave
    /// speeds.
    /// </summary>
    UISprite[] m_BattleSceneTexBgs;
    /// <summary>
    /// Four foreground clones: indexes 0 to 2 hold scenery, and index 3 is the black mask set up in
    /// Init.
    /// </summary>
    UISprite[] m_BattleSceneTexFgs;
    bool m_FadeOutScene;
    bool m_FadeInScene;

    float m_SceneInitPosX;
    float m_SceneFgInitPosX;
    /// <summary>
    /// Scene visibility from 0 to 1; the mask is drawn with alpha 1 minus this value.
    /// </summary>
    float m_SceneAlpha;

    /// <summary>
    /// Static, so the static LoadBattleMap sets it as well as ShowBattleMap, and aSceneConf reads
    /// whichever ran last.
    /// </summary>
    static int m_SceneId;


    public BattleSceneMgr()
    {

    }

    /// <summary>
    /// Starts a fade-out from alpha 1, so the mask goes from clear to opaque black. Assigning false
    /// instead flags a fade-in from alpha 1, which the next FadeInScene call ends at once with the
    /// mask clear.
    /// </summary>
    public bool aFadeOutScene
    {
        set
        {
            m_FadeInScene = !value;
            m_FadeOutScene = value;
            m_SceneAlpha = 1f;
        }
    }

    /// <summary>
    /// Starts a fade-in from alpha 0.3, so the mask begins at 0.7 opacity rather than fully black.
    /// </summary>
    public bool aFadeInScene
    {
        set
        {
            m_FadeInScene = value;
            m_FadeOutScene = !value;
            m_SceneAlpha = 0.3f;
        }
    }

    BattleState aBattleState
    {
        get
        {
            return App.State.GetState(StateID.BATTLE_STATE) as BattleState;
        }
    }

    public BattleSceneConfig aSceneConf
    {
        get
        {
            // Dictionary indexer, so it throws if no config exists for the stored scene id.
            return BattleSceneConfig.dic[m_SceneId];
        }
    }


    /// <summary>
    /// Must run before any other instance method, since they all use the sprites set here. The
    /// first UISprite found under the scene, inactive ones included, becomes the middle sprite and
    /// the template for every clone.
    /// </summary>
    public void Init(GameObject scene)
    {
        if (scene == null) return;
        // Start x for the middle and background layers and for the foregrounds; they differ by
        // 140, the same offset SetBattleScenePosX keeps for the foregrounds.
        m_SceneInitPosX = -568;
        m_SceneFgInitPosX = -428;
        m_BattleSceneRoot = scene;

        Transform sceneRoot = scene.transform.FindChild("SceneFg");
        m_BattleSceneTex = scene.GetComponentsInChildren<UISprite>(true)[0];

        m_BattleSceneTexBgs = new UISprite[3];
        m_BattleSceneTexFgs = new UISprite[4];

        // Backgrounds share the middle sprite's parent and sit at z offsets 1 to 3 from it;
        // SetBattleScene later turns that z into a negative depth.
        for (int i = 0; i < 3; ++i)
        {
            GameObject go = GameObject.Instantiate(m_BattleSceneTex.gameObject) as GameObject;
            m_BattleSceneTexBgs[i] = go.GetComponent<UISprite>();
            go.transform.parent = m_BattleSceneTex.transform.parent;
            Vector3 pos = m_BattleSceneTex.transform.localPosition;
            pos.x = m_SceneInitPosX;
            pos.z += i + 1; ;
            go.transform.localPosition = pos;
            go.transform.localRotation = m_BattleSceneTex.transform.localRotation;
            go.transform.localScale = m_BattleSceneTex.transform.localScale;
            go.SetActive(false);
        }


        // Foregrounds go under the SceneFg child with centred pivots at z offsets 2 to 5, hidden
        // until ShowBattleMap fills them.
        for (int i = 0; i < 4; ++i)
        {
            GameObject go = GameObject.Instantiate(m_BattleSceneTex.gameObject) as GameObject;
            m_BattleSceneTexFgs[i] = go.GetComponent<UISprite>();
            m_BattleSceneTexFgs[i].pivot = UIWidget.Pivot.Center;
            go.transform.parent = sceneRoot;
            Vector3 pos = m_BattleSceneTex.transform.localPosition;
            pos.x = m_SceneFgInitPosX;
            pos.z += i + 2; ;
            go.transform.localPosition = pos;
            go.transform.localRotation = m_BattleSceneTex.transform.localRotation;
            go.transform.localScale = m_BattleSceneTex.transform.localScale;
            go.SetActive(false);
        }

        // Moves the whole SceneFg branch, mask included, onto the battle 2D UI layer.
        NGUITools.SetLayer(sceneRoot.gameObject, BattleCameraDef.LAYER_UI_2D);

        // mask
        m_BattleSceneTexFgs[3].atlas = App.UI.Root.CommonAtlas[0];
        // The fourth foreground becomes a sliced blank sprite scaled to 1400 by 740 at the centre;
        // Color.black has alpha 1, so the screen stays black until a fade-in clears it.
        m_BattleSceneTexFgs[3].pivot = UIWidget.Pivot.Center;
        m_BattleSceneTexFgs[3].spriteName = "blank";
        m_BattleSceneTexFgs[3].depth = -1;
        m_BattleSceneTexFgs[3].MakePixelPerfect();
        m_BattleSceneTexFgs[3].type = UISprite.Type.Sliced;
        m_BattleSceneTexFgs[3].color = Color.black;
        m_BattleSceneTexFgs[3].transform.localPosition = Vector3.zero;
        m_BattleSceneTexFgs[3].transform.localScale = new Vector3(1400, 740, 1f);
        m_BattleSceneTexFgs[3].gameObject.SetActive(true);

    }

    /// <summary>
    /// Hides the root and destroys all seven clones after dropping their atlases; the middle sprite
    /// object is kept but loses its atlas. Init must run again before reuse.
    /// </summary>
    public void DeInit()
    {
        NGUITools.SetActive(m_BattleSceneRoot, false);
        m_BattleSceneRoot = null;
        if (m_BattleSceneTex != null)
        {
            m_BattleSceneTex.atlas = null;
        }
        m_BattleSceneTex = null;
        for (int i = 0; i < m_BattleSceneTexBgs.Length; ++i)
        {
            m_BattleSceneTexBgs[i].atlas = null;
            GameObject.Destroy(m_BattleSceneTexBgs[i].gameObject);
        }
        for (int i = 0; i < m_BattleSceneTexFgs.Length; ++i)
        {
            m_BattleSceneTexFgs[i].atlas = null;
            GameObject.Destroy(m_BattleSceneTexFgs[i].gameObject);
        }
    }

    /// <summary>
    /// The setters keep the two flags opposite, so at most one fade runs per frame.
    /// </summary>
    public void Update()
    {
        if (m_FadeInScene)
            FadeInScene();

        if (m_FadeOutScene)
            FadeOutScene();
    }



    /// <summary>
    /// Depth is the negated local z, so a background at z 3 gets depth -3 and draws under one at z
    /// 1 with depth -1.
    /// </summary>
    void SetBattleScene(UIAtlas atlas, int idx, string spriteName, SceneTexType sceneTexType)
    {
        UISprite uiSprite = GetSceneTex(idx, sceneTexType);
        uiSprite.atlas = atlas;
        uiSprite.spriteName = spriteName;
        uiSprite.depth = (int)(uiSprite.transform.localPosition.z) * -1;
        uiSprite.MakePixelPerfect();
        m_BattleSceneRoot.SetActive(true);
        uiSprite.gameObject.SetActive(true);
    }

    private void SetMaskAlpha(float a)
    {
        UISprite uiSprite = m_BattleSceneTexFgs[3];
        Color c = uiSprite.color;
        c.a = a;
        uiSprite.color = c;
    }

    private void SetBattleSceneAlpha(float a, int idx, SceneTexType sceneTexType)
    {
        UISprite uiSprite = GetSceneTex(idx, sceneTexType);
        Color c = uiSprite.color;
        c.a = a;
        uiSprite.color = c;
    }

    /// <summary>
    /// Moves the middle sprite to posX; the other layers follow only when the battle has a stage
    /// config.
    /// </summary>
    public void SetBattleScenePosX(float posX)
    {
        UISprite uiSprite = m_BattleSceneTex;
        Vector3 pos = uiSprite.transform.localPosition;
        pos.x = posX;
        uiSprite.transform.localPosition = pos;


        // Only stage maps scroll in layers; other battles move just the mid sprite.
        if (aBattleState.PveConf != null)
        {
            // set scene bg//
            float[] spds = GetPveSceneBgsSpd(aBattleState.PveConf, aBattleState.CurWave - 1);
            // CurWave is 1-based, so wave 1 reads the first speed set. Each background moves by
            // the middle sprite's offset times its speed: with posX -668 and speed 0.5, x = -568 +
            // (-100 × 0.5) = -618.
            for (int i = 0; i < spds.Length; ++i)
            {
                float pos1 = posX - m_SceneInitPosX;
                pos1 *= spds[i];
                pos1 += m_SceneInitPosX;
                pos = m_BattleSceneTexBgs[i].transform.localPosition;
                pos.x = pos1;
                m_BattleSceneTexBgs[i].transform.localPosition = pos;
            }

            // Scenery foregrounds move one-to-one, 140 to the right of the middle sprite as in
            // Init, while the mask at index 3 stays centred.
            for (int i = 0; i < m_BattleSceneTexFgs.Length; ++i)
            {
                if (i == 3)
                    continue;

                float pos1 = posX + 140;
                pos = m_BattleSceneTexFgs[i].transform.localPosition;
                pos.x = pos1;
                m_BattleSceneTexFgs[i].transform.localPosition = pos;
            }
        }


    }

    /// <summary>
    /// idx is ignored for the middle layer; otherwise it must fit the array, 0 to 2 for backgrounds
    /// and 0 to 3 for foregrounds.
    /// </summary>
    UISprite GetSceneTex(int idx, SceneTexType sceneTexType)
    {
        UISprite uiSprite = null;
        if (sceneTexType == SceneTexType.Mid)
        {
            uiSprite = m_BattleSceneTex;
        }
        else if (sceneTexType == SceneTexType.Bg)
        {
            uiSprite = m_BattleSceneTexBgs[idx];
        }
        else
        {
            uiSprite = m_BattleSceneTexFgs[idx];
        }
        return uiSprite;
    }

    public float GetBattleScenePosX()
    {
        UISprite uiSprite = m_BattleSceneTex;
        return uiSprite.transform.localPosition.x;
    }

    public float GetBattleSceneAlpha()
    {
        UISprite uiSprite = m_BattleSceneTex;
        return uiSprite.color.a;
    }

    /// <summary>
    /// Returns the middle and background sprites to their Init x, with z set to 0 and 1 to 3;
    /// foregrounds are not moved.
    /// </summary>
    public void ResetBattleScene()
    {
        UISprite uiSprite = m_BattleSceneTex;
        uiSprite.transform.localPosition = new Vector3(m_SceneInitPosX, 0, 0);
        for (int i = 0; i < m_BattleSceneTexBgs.Length; ++i)
        {
            m_BattleSceneTexBgs[i].transform.localPosition = new Vector3(m_SceneInitPosX, 0, i + 1);
        }
    }

    /// <summary>
    /// Alpha drops by deltaTime each frame, so a fade from 1 takes about one second; the frame that
    /// passes 0 clamps it, draws the mask fully opaque and clears the flag.
    /// </summary>
    public void FadeOutScene()
    {
        bool fadeOutScene = false;
        float sceneAlpha = m_SceneAlpha;
        sceneAlpha -= Time.deltaTime;
        if (sceneAlpha < 0)
        {
            sceneAlpha = 0;
        }
        else
        {
            fadeOutScene = true;
        }
        SetMaskAlpha(1 - sceneAlpha);
        m_SceneAlpha = sceneAlpha;
        m_FadeOutScene = fadeOutScene;
    }

    /// <summary>
    /// Alpha rises at 0.8 per second, so a fade from 0.3 takes about (1 - 0.3) / 0.8 = 0.875
    /// seconds; passing 1 clamps it, clears the mask and stops the fade.
    /// </summary>
    public void FadeInScene()
    {
        bool fadeInScene = false;
        float sceneAlpha = m_SceneAlpha;
        sceneAlpha += Time.deltaTime * 0.8f;
        if (sceneAlpha > 1)
        {
            sceneAlpha = 1;
        }
        else
        {
            fadeInScene = true;
        }
        SetMaskAlpha(1 - sceneAlpha);
        m_FadeInScene = fadeInScene;
        m_SceneAlpha = sceneAlpha;
    }

    /// <summary>
    /// Requests atlases with no callback, so they are loading before ShowBattleMap needs them;
    /// curWave is 1-based.
    /// </summary>
    public static void LoadBattleMap(int sceneId, int curWave)
    {
        m_SceneId = sceneId;
        int midScene;
        int[] bgScens;
        int[] fgScens;
        GetScenesIds(sceneId, curWave - 1, out midScene, out bgScens, out fgScens);
        ReqMap(new int[] { midScene });
        if (bgScens != null)
            ReqMap(bgScens);

        if (fgScens != null)
            ReqMap(fgScens);
    }

    /// <summary>
    /// Ids without an atlas config entry are skipped.
    /// </summary>
    static void ReqMap(int[] battleSceneAtlasIDs)
    {
        foreach (var id in battleSceneAtlasIDs)
        {
            if (BattleSceneAtlasConfig.dic.ContainsKey(id))
            {
                ResManager.ReqAtlas(BattleSceneAtlasConfig.dic[id].bundleName, null);
            }
        }
    }

    public static void ReleaseBattleMap()
    {
        ResManager.ReleaseAtlas();
    }

    /// <summary>
    /// Runs only from wave 2 on. The length check reads the scene stored by the last load or show
    /// and stops when it has fewer scenes than the wave number, because GetScenesIds would index
    /// past the end.
    /// </summary>
    public void LoadBattleMap()
    {
        if (aBattleState.CurWave > 1)
        {
            if (aSceneConf.scenes.Length < aBattleState.CurWave)
            {
                Logger.LogWarning("the PveConf scenes Length < aBattleState CurWave   pveId:" + aBattleState.PveID);
                return;
            }
            LoadBattleMap(aBattleState.PveConf.sceneId, aBattleState.CurWave);
        }
    }

    /// <summary>
    /// PVP, replays and demo battles use scene 103 at wave 1, PVE uses its stage scene at the
    /// current wave, and camp battles use the camp config's scene at wave 1; other types keep scene
    /// id 0.
    /// </summary>
    public void ShowBattleMap()
    {
        int sceneId = 0;
        int wave = 1;
        switch (aBattleState.BattleType)
        {
            case BattleType.PVP:
            case BattleType.PVP_REPLAY:
            case BattleType.DemoBattle:
                sceneId = 103;
                break;
            case BattleType.PVE:
                // The debug panel's hero battle is PVE without a stage; it takes the PVP scene.
                sceneId = aBattleState.PveConf != null ? aBattleState.PveConf.sceneId : 103;
                wave = aBattleState.CurWave;
                break;
            case BattleType.CAMP:
                sceneId = aBattleState.CampConf.scene;
                break;
        }

        m_SceneId = sceneId;

        int midScene;
        int[] bgScens;
        int[] fgScens;
        GetScenesIds(sceneId, wave - 1, out midScene, out bgScens, out fgScens);

        // Sprites appear only when each atlas callback runs, and layers with null id arrays stay
        // hidden.
        ShowMap(midScene, 0, SceneTexType.Mid);
        if (bgScens != null)
        {
            for (int i = 0; i < bgScens.Length; ++i)
            {
                ShowMap(bgScens[i], i, SceneTexType.Bg);
            }
        }

        if (fgScens != null)
        {
            for (int i = 0; i < fgScens.Length; ++i)
            {
                ShowMap(fgScens[i], i, SceneTexType.Fg);
            }
        }



    }

    /// <summary>
    /// The sprite is set inside the load callback, which may run after this method returns.
    /// </summary>
    void ShowMap(int battleSceneAtlasID, int idx, SceneTexType sceneTexType)
    {
        var atlasConf = BattleSceneAtlasConfig.dic.ContainsKey(battleSceneAtlasID) ? BattleSceneAtlasConfig.dic[battleSceneAtlasID] : null;
        if (atlasConf == null)
        {
            return;
        }

        ResManager.ReqAtlas(atlasConf.bundleName, (atlas) =>
        {
            SetBattleScene(atlas, idx, atlasConf.spriteName, sceneTexType);
        });

    }

    public int GetSceneWidth()
    {
        return CheckIsBigMap() ? BattleSysConf.SceneWidth1400 : BattleSysConf.SceneWidth1136;
    }

    /// <summary>
    /// True only for PVE, and only while reflectLor is off; every other type, unknown ones
    /// included, gives false.
    /// </summary>
    public bool CheckIsBigMap()
    {
        if (ExceptionUI.reflectLor) return false;
        switch (aBattleState.BattleType)
        {
            case BattleType.PVP:
            case BattleType.PVP_REPLAY:
            case BattleType.DemoBattle:
            case BattleType.CAMP:
                return false;
            case BattleType.PVE:
                return true;
            default:
                return false;
        }
    }
    /// <summary>
    /// 获取主背景 扩维背景 前景  三个
    /// </summary>
    public static void GetScenesIds(int sceneId, int waveIdx, out int midScene, out int[] bgScenes, out int[] fgScenes)
    {
        // Wave indexes 0 to 2 pick the matching background and foreground sets; any other index
        // leaves both null but still reads scenes[waveIdx]. Wave 2 gives index 1: sceneBgs2,
        // scenefg2 and scenes[1].
        bgScenes = null;
        fgScenes = null;
        // Throws if the scene id has no config, since this is a dictionary indexer.
        var sceneConf = BattleSceneConfig.dic[sceneId];
        if (waveIdx == 0)
        {
            bgScenes = sceneConf.sceneBgs1;
            fgScenes = sceneConf.scenefg1;
        }
        else if (waveIdx == 1)
        {
            bgScenes = sceneConf.sceneBgs2;
            fgScenes = sceneConf.scenefg2;
        }
        else if (waveIdx == 2)
        {
            bgScenes = sceneConf.sceneBgs3;
            fgScenes = sceneConf.scenefg3;
        }
        midScene = sceneConf.scenes[waveIdx];
    }

    /// <summary>
    /// Uses the same wave mapping as GetScenesIds and returns null past index 2.
    /// </summary>
    float[] GetPveSceneBgsSpd(PVEConfig pveConf, int waveIdx)
    {
        var sceneConf = BattleSceneConfig.dic[pveConf.sceneId];
        if (waveIdx == 0)
        {
            return sceneConf.sceneBgs1MoveSpd;
        }
        else if (waveIdx == 1)
        {
            return sceneConf.sceneBgs2MoveSpd;
        }
        else if (waveIdx == 2)
        {
            return sceneConf.sceneBgs3MoveSpd;
        }
        return null;
    }
}
