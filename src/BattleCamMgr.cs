/// <summary>
/// Keeps a set of tk2d cameras moving together along x and, while following is on, each frame
/// scrolls them forward and the battle background back until a configured stop position. Init must
/// run before any other member except GetCameraScale, since those members read the camera array,
/// and DeInit drops that array. Update acts only after aCamFollowUnitMove is set to true, and
/// CamFollowUnitMove clears the flag itself once the stop position is reached.
/// </summary>
class BattleCamMgr
{
    public bool aCamFollowUnitMove { set { m_CamFollowUnitMove = value; } }

    tk2dCamera[] m_Tk2dCameras;
    bool m_CamFollowUnitMove = false;


    public void Init(tk2dCamera[] cameras)
    {
        m_Tk2dCameras = cameras;

        foreach (var c in m_Tk2dCameras)
        {
            c.zoomScale = GetCameraScale();
            c.transform.localPosition = new UnityEngine.Vector3(0, 0, -10f);
        }
    }


    public void DeInit()
    {
        m_Tk2dCameras = null;
    }


    public void Update()
    {
        if (m_CamFollowUnitMove)
        {
            CamFollowUnitMove();
        }
    }


    public void ResetCamera()
    {
        foreach (var c in m_Tk2dCameras)
        {
            c.transform.localPosition = new UnityEngine.Vector3(0, 0, -1000f);
        }
    }


    public void SetCamPos(float posX)
    {
        foreach (var c in m_Tk2dCameras)
        {
            c.transform.localPosition = new UnityEngine.Vector3(posX, 0, -1000f);
        }
    }

    public float GetCamPosX()
    {
        foreach (var cam in m_Tk2dCameras)
        {
            // Only the first camera's x is read, and the loop exits at once. The cameras keep a
            // shared x while only this class moves them. An empty array gives 0.
            return cam.transform.localPosition.x;
        }
        return 0f;
    }


    public UnityEngine.Camera GetMainCamera()
    {
        return m_Tk2dCameras[0].GetComponent<UnityEngine.Camera>();
    }

    
    /// <summary>
    /// 计算相机定点缩放值
    /// </summary>
    /// <returns>The camera scale.</returns>
    public float GetCameraScale()
    {
        // Integer width divided by a float keeps the fraction. A 1136-pixel screen gives 1.0 and a
        // 2272-pixel screen gives 2.0.
        return UnityEngine.Screen.width / 1136f;
    }


    public void CamFollowUnitMove()
    {        
        // The per-frame step moves the camera right and the background left by the same amount.
        var moveSpeed = BattleInitConfig.dic[0].moveSpd * UnityEngine.Time.deltaTime;
        float prePos = BattleApp.aCam.GetCamPosX();
        prePos += moveSpeed;

        // Within 250 units of the stop position, every unit not on the left side is released and
        // sent into battle. This repeats each frame until following ends.
        if (prePos > BattleInitConfig.dic[0].stopCamPos - 250) 
        {
            foreach (var unit in BattleApp.aBattle.aBevUnitList)
            {
                if (unit.aUnitAttribute.aUnitLOR == UnitLeftOrRight.Left)
                {
                    continue;
                }
                unit.aUnitMove.UnStop();
                unit.aUnitBrain.EnterBattle();
            }
        }

        // Clamps to the stop position and clears the flag, so Update stops calling here.
        if( prePos > BattleInitConfig.dic[0].stopCamPos)
        {
            prePos = BattleInitConfig.dic[0].stopCamPos;
            m_CamFollowUnitMove = false;
        }
        BattleApp.aCam.SetCamPos(prePos );

        var prePosBg = BattleApp.aScene.GetBattleScenePosX();
        prePosBg -= moveSpeed;
        if (prePosBg < -832f)
        {
            prePosBg = -832f;
        }
        BattleApp.aScene.SetBattleScenePosX(prePosBg);
    }

}
