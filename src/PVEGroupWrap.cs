/// <summary>
/// The player's record of one daily stage group; lastTime is UTC ms.
/// </summary>
public class PVEGroupWrap
{
    public int groupID;
    public int dailyCount;
    public long lastTime;
}
