// Stand-in for the Google Analytics plug-in: keeps the events in memory until stopped; nothing leaves the process.
using System.Collections.Generic;

public class GoogleAnalytics
{
	static GoogleAnalytics instance;

	public static GoogleAnalytics gaInstance
	{
		get { if (instance == null) instance = new GoogleAnalytics(); return instance; }
	}

	/// <summary>Tracked events as "category/action".</summary>
	public readonly List<string> Events = new List<string>();
	public bool Stopped { get; private set; }

	public void TrackEvent(string category, string action)
	{
		if (!Stopped) Events.Add(category + "/" + action);
	}

	public void StopGATracker()
	{
		Stopped = true;
	}
}
