// Stand-ins for NGUI's UILabel, the highlighting effect (draws nothing), the ad service (writes to
// the console) and the BestHTTP types that its delegates name.
using System;

public class UILabel : UnityEngine.MonoBehaviour
{
    public string text = "";
}

public class HighlightableObject : UnityEngine.MonoBehaviour
{
    public void FlashingOn(float frequency) { }
    public void FlashingOff() { }
    public void On(UnityEngine.Color color) { }
}

public static class AdsSettings
{
    public static void showInterstitialCombination() => Console.WriteLine("(ad: interstitial shown)");
}

namespace BestHTTP
{
    public class HTTPRequest { }
    public class HTTPResponse { }
    public class ConnectionBase { }
}
