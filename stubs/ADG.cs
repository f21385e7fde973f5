// Stand-in for the ad network's Unity SDK (banners ADGUnitySDK and ADGBottom, interstitials
// ADGInterstitial1 and ADGInterstitial2), not the SDK itself: no ad is fetched; each keeps its
// settings and prints what a real ad would do.
using UnityStandIn;

public class ADGBanner<T>
{
	public static string IOSLocationID;
	public static string AndroidLocationID;
	public static string AdType;
	public static bool IsIOSEasyPosition;
	public static string Horizontal;
	public static string Vertical;
	private static bool ready;

	public static bool canCallADG()
	{
		return ready;
	}

	public static void initADG()
	{
		ready = true;
		Print("shown");
	}

	public static void showADG()
	{
		Print("shown");
	}

	public static void hideADG()
	{
		Print("hidden");
	}

	public static void finishADG()
	{
		ready = false;
		Print("finished");
	}

	private static void Print(string what)
	{
		Engine.Print("[ad] " + typeof(T).Name + " banner " + what + " (" + Vertical + " " + AdType + ", location " + AndroidLocationID + ")");
	}
}

public class ADGUnitySDK : ADGBanner<ADGUnitySDK>
{
}

public class ADGBottom : ADGBanner<ADGBottom>
{
}

public class ADGInterstitial<T>
{
	public static string IOSInterLocationID;
	public static string AndroidInterLocationID;
	public static int BackgroundType;
	public static int CloseButtonType;
	public static int Span;
	public static bool IsPercentage;
	public static bool IsPreventAccidentClick;

	public static void initInterADG()
	{
		Print("ready");
	}

	public static void showInterADG()
	{
		Print("shown");
	}

	public static void dismissInterADG()
	{
		Print("dismissed");
	}

	public static void finishADG()
	{
		Print("finished");
	}

	private static void Print(string what)
	{
		Engine.Print("[ad] " + typeof(T).Name + " interstitial " + what + " (location " + AndroidInterLocationID + ")");
	}
}

public class ADGInterstitial1 : ADGInterstitial<ADGInterstitial1>
{
}

public class ADGInterstitial2 : ADGInterstitial<ADGInterstitial2>
{
}
