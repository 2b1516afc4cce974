// Stand-in for the house-ads plug-in's settings (vg_interstitial): the link of the house-ads
// server (HOUSEADS_LINK, else a server on this machine) and the app's bundle id.
using System;

public class vg_interstitial
{
    public static string houseadslink = Environment.GetEnvironmentVariable("HOUSEADS_LINK") ?? "http://localhost:8080";
    public static string GBundleId = "com.example.birdgame";
}
