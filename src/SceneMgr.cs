/// <summary>
/// The game runs in one engine level (SceneID.NORMAL); the level-loaded message lands here.
/// </summary>
class SceneMgr
{
    private IScene _scene = new BaseScene();

    public void Init()
    {
        _scene.Init();
    }

    public void DeInit()
    {
        _scene.DeInit();
    }

    public void OnLevelWasLoaded()
    {
        _scene.UpdateProgress(1f);
    }
}
