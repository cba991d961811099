using System;
using UnityEngine;
using ZenteNix.GameServices;

/// <summary>
/// The start: builds the first scene and steps frames until the first screen after the splash has
/// transitioned in, prints what is active and quits (which saves). The device and network are
/// set from the environment (UNITY_PLATFORM, UNITY_DEVICE_MODEL, UNITY_INTERNET_REACHABILITY); the
/// server's address is SSAPI_URL and the save folder UNITY_PERSISTENT_DATA_PATH.
/// </summary>
public static class Program
{
    public static int Main()
    {
        Engine.Platform = Setting("UNITY_PLATFORM", Engine.Platform);
        Engine.DeviceModel = Environment.GetEnvironmentVariable("UNITY_DEVICE_MODEL") ?? Engine.DeviceModel;
        Engine.InternetReachability = Setting("UNITY_INTERNET_REACHABILITY", Engine.InternetReachability);

        Startup startup = StartScene.Build();
        string screen = StartScene.RunUntilFirstScreen(startup, 60 * 30);
        // The first screen stays in for one analytics flush, so the start's events reach the server.
        Engine.RunFor(StartScene.AnalyticsFlushIntervalSeconds);

        Console.WriteLine();
        Console.WriteLine(screen != null ? "Screen in: " + screen : "No screen came in after the splash.");
        DateTime installed = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(PlayerSingleton.Get<PlayerStatistics>().InstallDateUnix);
        Console.WriteLine("Player: " + PlayerSingleton.Get<CoinPurse>().Coins + " coins, installed " + installed.ToString("u"));
        IGameServicesPlatform services = GameServices.Instance.Platform;
        Console.WriteLine("Game services: " + services.GetType().Name + (services.Ready ? ", signed in" : ", not signed in"));
        Console.Write(Engine.PrintHierarchy());
        Engine.Quit();
        return screen != null ? 0 : 1;
    }

    private static T Setting<T>(string name, T value) where T : struct
    {
        string text = Environment.GetEnvironmentVariable(name);
        return text != null ? (T)Enum.Parse(typeof(T), text) : value;
    }
}
