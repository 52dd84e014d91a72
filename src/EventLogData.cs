using System;

/// <summary>
/// An analytics event, appended to the local "EventLog".
/// </summary>
public class EventLogData
{
	public enum EventType
	{
		RateUs,
		Transport
	}

	public string type;
	public string value;
	public long time;

	public void SaveEventData(EventType type, string value)
	{
		this.type = type.ToString();
		this.value = value;
		time = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		Game.instance.AddLog("EventLog", this);
	}
}
