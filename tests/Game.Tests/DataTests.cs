using System.IO;
using UnityEngine;
using Xunit;

public class DataTests
{
    /// <summary>A resource tree of its own: res/config.txt and res/conf/*.dk.</summary>
    static string ResTree(string config)
    {
        string data = GameRun.NewFolder();
        Directory.CreateDirectory(Path.Combine(data, "res", "conf"));
        File.WriteAllText(Path.Combine(data, "res", "config.txt"), config);
        GameRun.Fresh(data);
        return Path.Combine(data, "res", "conf");
    }

    static void LoadSettings()
    {
        SysConf.Load();
        GameRun.Until(() => SysConf.Loaded, 20);
    }

    [Fact]
    public void BootLoadsEveryTableAndTheServerList()
    {
        GameRun.BootToLogin();
        Assert.True(ConfFact.IsAllLoaded);
        Assert.Equal(ConfFact.ReqCount, ConfFact.LoadedCount);
        Assert.Equal(2, ServerConf.ServerList.Count);
        Assert.Equal(7788, ServerConf.ServerList[0].Port);
        Assert.NotEmpty(TextConfig.dic);
        Assert.NotEmpty(LevelConfig.arr);
        Assert.True(PlayerInitConfig.dic.ContainsKey(0));
    }

    [Fact]
    public void SettingsParseKeyValueLines()
    {
        // The expected values trace as follows: " version = 2.3.4 " matches VERSION despite the
        // case and padding, and 2.3.4 becomes 2*1000000+3*1000+4 = 2003004. The later TIME_ZONE
        // line wins, so the value is 7, and a value holding a second '=' reads as empty.
        ResTree("# comment\n version = 2.3.4 \nlocal_test=true\nTIME_ZONE = 9\nTIME_ZONE = 7\nANNOUNCEMENT_URL = a=b\n");
        LoadSettings();
        Assert.Equal("2.3.4", SysConf.VERSION);
        Assert.Equal(2003004, SysConf.VERSION_INT);
        Assert.True(SysConf.LOCAL_TEST);
        Assert.Equal(7, SysConf.TIME_ZONE);
        Assert.Equal(string.Empty, SysConf.ANNOUNCEMENT_URL);
    }

    [Fact]
    public void TableRowsFollowTheRowRules()
    {
        string conf = ResTree("VERSION = 1.0.0\n");
        // 24 columns and the skip flag; a list column's inner commas are written \u2c.
        string row = "1001,A,d,i,c,1,1.5,,4\\u2c\\u2c6,,,,,,,,,,1,0,,s,v,1,0";
        string skipped = "1002,B,d,i,c,1,1,1,,1,,,,,,,,,0,0,,s,v,0,1";
        File.WriteAllText(Path.Combine(conf, "FigureUnitConfig.dk"), row + "\n\n" + skipped + "\n");
        File.WriteAllText(Path.Combine(conf, "TextConfig.dk"), "5,a\\u2cb,0\n6,x,1\n");
        // Numbers are read with the tables' '.' whatever the device's culture.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        LoadSettings();
        int before = ConfFact.LoadedCount;
        FigureUnitConfig.Load();
        TextConfig.Load();
        GameRun.Until(() => ConfFact.LoadedCount == before + 2, 20);

        FigureUnitConfig f = Assert.Single(FigureUnitConfig.arr);
        Assert.Equal(1001, f.id);
        Assert.Equal(new[] { 4, 0, 6 }, f.skillIds);
        Assert.Equal(1.5, f.uiScale);
        Assert.Equal(0.0, f.battleScale);
        Assert.Empty(f.unitSize);
        Assert.True(f.canRevive);
        Assert.True(f.EPBarColor);
        Assert.Equal("a,b", TextConfig.dic[5].value);
        Assert.False(TextConfig.dic.ContainsKey(6));
    }

    [Fact]
    public void ARepeatedIdStopsTheTableUncounted()
    {
        string conf = ResTree("VERSION = 1.0.0\n");
        File.WriteAllText(Path.Combine(conf, "TextConfig.dk"), "5,a,0\n5,b,0\n7,c,0\n");
        LoadSettings();
        int before = ConfFact.LoadedCount;
        TextConfig.Load();
        // No counter changes on a failed table, so the loader is given a few frames instead of a
        // condition to wait on.
        Player.RunFrames(3);
        Assert.Equal("a", TextConfig.dic[5].value);
        Assert.False(TextConfig.dic.ContainsKey(7));
        // Id 5 keeps its first value, and the load stops at the repeat, so id 7 is never read and
        // the table is not counted.
        Assert.Equal(before, ConfFact.LoadedCount);
    }
}
