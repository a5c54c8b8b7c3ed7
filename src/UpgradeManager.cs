/// <summary>
/// Patch download from SysConf.UPGRADE_URL; nothing reads a patch list yet (USE_UPGRADE is off).
/// </summary>
class UpgradeManager
{
}
