/// <summary>
/// The player's state as the server sends it after login and after every change.
/// </summary>
public class PlayerWrap
{
    public string name;
    public string icon;
    public int exp;
    public int vip;
    public int coin;
    public int gold;
    public int vigor;
    public long vigorTime;  // UTC ms the vigor was counted at
    public int dailyVigor;
    public int dailyCoin;
    public int pvpScore;
    public int campScore;
}
