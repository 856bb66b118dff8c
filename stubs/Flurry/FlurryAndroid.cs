// Stand-in for the analytics service (FlurryAndroid): sends nothing; records each event with its
// parameters through the host, so the start prints it as "flurry: EVENT {key=value, ...}".
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FlurryAndroid
{
	public static void logEvent(string eventName) => logEvent(eventName, null, false);
	public static void logEvent(string eventName, bool isTimed) => logEvent(eventName, null, isTimed);
	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed) =>
		Host.Record("flurry: " + eventName + (parameters == null ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}"));
	public static void onEndSession() { }
}
