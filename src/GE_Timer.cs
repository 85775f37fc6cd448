using System;
using System.Diagnostics;

// Trusted time: the game server's clock (NetChecker.serverTime) plus the time elapsed since it was read.
public class GE_Timer
{
	public static readonly GE_Timer instance = new GE_Timer();

	private DateTime? _serverTime;
	private Stopwatch _sinceRead = new Stopwatch();

	private void sync()
	{
		DateTime? t = NetChecker.serverTime;
		if (t != _serverTime) {
			_serverTime = t;
			_sinceRead.Restart();
		}
	}

	public bool statusOk()
	{
		sync();
		return _serverTime.HasValue;
	}

	// Server time when known, else the device's UTC clock.
	public DateTime now { get {
		sync();
		return _serverTime.HasValue ? _serverTime.Value + _sinceRead.Elapsed : DateTime.UtcNow;
	}}
}
