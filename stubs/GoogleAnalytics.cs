// Stand-in for the analytics plug-in's GoogleAnalytics: events are recorded and written to the
// console; nothing is sent.
using System;
using System.Collections.Generic;

public class GoogleAnalytics
{
	public static readonly GoogleAnalytics Instance = new GoogleAnalytics();

	public List<(string Category, string Action)> Events = new List<(string, string)>();

	public void LogEvent(string eventCategory, string eventAction)
	{
		Events.Add((eventCategory, eventAction));
		Console.WriteLine("Analytics: " + eventCategory + " / " + eventAction);
	}
}
