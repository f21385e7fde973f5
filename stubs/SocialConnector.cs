// Stand-in for the SocialConnector plug-in (the phone's share sheet), not the plug-in itself: a
// post prints what would be shared.
using UnityStandIn;

public static class SocialConnector
{
	public enum ServiceType
	{
		Facebook,
		Twitter,
		Line
	}

	public static void PostMessage(ServiceType serviceType, string message, string url, string imagePath = null)
	{
		Engine.Print("[share] " + serviceType + ": " + message + " " + url + (imagePath == null ? "" : " image " + imagePath));
	}
}
