// Stand-in for the analytics service: each event is printed instead of sent.
using System;

public class GVAnalyticsManager
{
	public static GVAnalyticsManager instance = new GVAnalyticsManager();

	public enum GVAnalyticsEvent { LevelPlay, PlayBtn, MoreGamesBtn, RateUsYes, ExitBtn, SettingsBtn }

	public void LogEvent(GVAnalyticsEvent e) => Console.WriteLine("analytics: " + e);
	public void LogEvent(GVAnalyticsEvent e, int value) => Console.WriteLine("analytics: " + e + " " + value);
}
