// Plain stand-in for the Chartboost SDK: showing an interstitial only logs it.
namespace ChartboostSDK
{
    public sealed class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        readonly string name;

        CBLocation(string name) { this.name = name; }

        public override string ToString() { return name; }
    }

    public static class Chartboost
    {
        public static void showInterstitial(CBLocation location)
        {
            UnityEngine.Debug.Log("Chartboost interstitial at " + location);
        }
    }
}
