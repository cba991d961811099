using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using ZenteNix.Analytics;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test on an empty engine with its own persistentDataPath.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	protected EngineTest()
	{
		Engine.Reset();
		Engine.EchoLog = false;
		Engine.PersistentDataPath = DataPath;
		StopAnalytics();
		if (Directory.Exists(EventArchives))
		{
			Directory.Delete(EventArchives, true);
		}
	}

	/// <summary>As when the program ends: the next AnalyticsManager.Initialize starts it again.</summary>
	protected static void StopAnalytics()
	{
		typeof(AnalyticsManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	/// <summary>
	/// EventArchiver fixes its folder from persistentDataPath once, as Unity's never changes; here
	/// it stays under the first test's folder.
	/// </summary>
	protected static string EventArchives
	{
		get { return (string)typeof(EventArchiver).GetField("ARCHIVE_DIRECTORY", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
	}

	/// <summary>
	/// The analytics events that counting sends, with analytics started as AnalyticsManager.Initialize
	/// leaves them (without the device facts) and stopped again afterwards.
	/// </summary>
	protected static IDictionary[] SentEvents(Action counting)
	{
		FieldInfo instance = typeof(AnalyticsManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
		AnalyticsManager manager = new AnalyticsManager();
		EventQueue queue = new EventQueue { Configuration = new Configuration { AppConfiguration = new AppConfiguration() } };
		typeof(AnalyticsManager).GetField("_queue", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, queue);
		typeof(AnalyticsManager).GetField("_session", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, new SessionInfo { SessionId = "s" });
		instance.SetValue(null, manager);
		try
		{
			counting();
		}
		finally
		{
			instance.SetValue(null, null);
		}
		var pending = (IEnumerable<EventCollection>)typeof(EventQueue).GetField("_pendingEvents", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(queue);
		return pending.SelectMany(collection => collection.Events.Cast<IDictionary>()).ToArray();
	}

	public virtual void Dispose()
	{
		if (Directory.Exists(DataPath))
		{
			Directory.Delete(DataPath, true);
		}
	}
}
