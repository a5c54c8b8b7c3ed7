/// <summary>
/// Debug switches read by the battle code (all off in a normal run), and the hooks called when a
/// battle starts and ends.
/// </summary>
class ExceptionUI
{
    public static bool snail;
    public static bool openFire;
    public static bool reflectLor;
    public static bool forbidMonsterCastSkill;

    public static void Init()
    {
        snail = openFire = reflectLor = forbidMonsterCastSkill = false;
    }

    /// <summary>
    /// Art is blank here: there is no UI or battle texture to keep.
    /// </summary>
    public static void StoreUITexture()
    {
    }

    public static void StoreBattleTexture()
    {
    }
}
