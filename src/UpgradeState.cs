/// <summary>
/// 游戏升级状态: reads the settings (config.txt, then the URLS_CONFIG file), makes the persistent
/// folders, then boots. No patch list is read: USE_UPGRADE is off.
/// </summary>
class UpgradeState : BaseState
{
    public UpgradeState() : base(StateID.UPGRADE_STATIE) { }

    public override void Enter()
    {
        base.Enter();
        SysConf.onLoaded = OnConfLoaded;
        SysConf.Load();
    }

    private void OnConfLoaded()
    {
        SysConf.onLoaded = null;
        SysConf.InitPersistentFolder();
        App.State.SetActive(StateID.BOOT_STATE);
    }
}
