// Stand-in for the Google Analytics plug-in: events go nowhere.
public class GoogleAnalytics
{
	static GoogleAnalytics instance;

	public static GoogleAnalytics gaInstance
	{
		get { if (instance == null) instance = new GoogleAnalytics(); return instance; }
	}

	public void TrackEvent(string category, string action)
	{
	}

	public void StopGATracker()
	{
	}
}
