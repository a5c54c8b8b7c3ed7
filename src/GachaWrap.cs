public class GachaWrap
{
    public int gachaID;     // GachaStateProp.GachaType
    public int dailyCount;  // free draws used today
    public long lastTime;   // last free draw
    public bool isFirst;    // never paid
}
