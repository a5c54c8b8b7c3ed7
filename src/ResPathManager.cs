using System.IO;

/// <summary>
/// Resource URLs: the upgraded copy in the persistent folder when one exists, else the packaged
/// tree. The folders are those SysConf.InitPersistentFolder makes.
/// </summary>
public static class ResPathManager
{
    public const string Animation_Path = "animation/";
    public const string ConfPath = "conf/";
    public const string FXPath = "FX/";
    public const string SpriteCollectionPath = "spriteCollection/";
    public const string TexturePath = "texture/";
    public const string AudioPath = "audio/";
    public const string ShaderPath = "shader/";

    public static string GetResPath(string folder, string file)
    {
        string persistent = SysDef.PERSISTENT_RES_URL + folder + file;
        if (SysDef.PERSISTENT_RES_URL != string.Empty && File.Exists(persistent))
        {
            return "file:///" + persistent;
        }
        return SysConf.LOCAL_RES_URL + folder + file;
    }
}
