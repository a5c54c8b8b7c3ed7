/*
 * Keeps a client clock as 100 ns ticks, seeded from DateTime.Now, advanced each Update by the
 * frame time and reset from server time. Update also calls App.RPC.Remote.playerSyncTime every two
 * minutes (120,000 ms); _syncMs starts at 0, so the first Update with a positive frame time sends
 * a sync right away.
 */
using System;
using UnityEngine;
class ClockMgr
{
    private const long SYNC_MS = 2 * 60 * 1000;

    private long _localSysTick;
    private long _syncMs;

    /// <summary>
    /// TIME_ZONE hours as 100 ns ticks, read on use: the config loads after construction.
    /// </summary>
    private long _zoneOffset { get { return SysConf.TIME_ZONE * 60 * 60 * 10000000L; } }

    public ClockMgr()
    {
        _localSysTick = DateTime.Now.Ticks;
    }

    public void Shutdown()
    {
    }
    
    public DateTime LocalTime
    {
        get { return new DateTime(_localSysTick); }
    }

    public long LocalSysTick
    {
        get { return _localSysTick; }
    }
    
    public long DeltaMillis
    {
        // Truncates: a 0.0167 s frame counts as 16 ms.
        get { return (long)(Time.deltaTime * 1000); }
    }

    public long DeltaTick
    {
        get { return (long)(Time.deltaTime * 10000000); }
    }

    public long LocalUTCMillis
    {
        get 
        {
            DateTime utcBaseTime = new DateTime(1970, 1, 1);
			// The epoch and the zone offset are removed, then ticks become ms; with TIME_ZONE 8, a
			// local 08:00 on 1 Jan 1970 gives 0.
			return (LocalSysTick - utcBaseTime.Ticks-_zoneOffset)/10000;
        }
    }

    public void Update()
    {
        _localSysTick += DeltaTick;
        _syncMs -= DeltaMillis;
        if (_syncMs < 0)
        {
            _syncMs = SYNC_MS;
            App.RPC.Remote.playerSyncTime();
        }
    }

    public void ResetSysTimeByTick(long tick)
    {
        this._localSysTick = tick;
        Logger.LogMsg("Reset System Time: " + LocalTime.ToLongDateString());
        this._syncMs = SYNC_MS;
    }
    public void ResetSysTimeByUTC(long utcMillis)
    {
		System.DateTime time = DateTimeUtils.GetDateTimeByUTC(utcMillis);
        _localSysTick = time.Ticks;
        Logger.LogMsg("Reset System Time: " + LocalTime.ToLongDateString());
        this._syncMs = SYNC_MS;
    }
}
