using System;

/// <summary>
/// Network status and time for the timed free box. The machine's clock stands in for network
/// time, so the connection always reads as available.
/// </summary>
public class NetWorkControl
{
	static NetWorkControl instance;

	public bool internetConnection = true;

	public static NetWorkControl GetInstance()
	{
		if (instance == null)
			instance = new NetWorkControl();
		return instance;
	}

	public DateTime GetCurrentTime()
	{
		return DateTime.Now;
	}
}
