using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using ZenteNix.Unity.SSAPI;

public class StartTests : EngineTest
{
	private readonly SSAPIServer server;

	public StartTests()
	{
		Directory.CreateDirectory(DataPath);
		File.WriteAllText(Path.Combine(DataPath, "config.json"), "{\"Haptics.BumperEnabled\": \"false\", \"Experiments\": \"Tabs=2\"}");
		server = new SSAPIServer(SSAPIServer.FreeLoopbackUrl(), Path.Combine(DataPath, "config.json"), Path.Combine(DataPath, "writelog.txt"));
		SSAPI.ServerUrl = server.Url;
	}

	public override void Dispose()
	{
		server.Dispose();
		base.Dispose();
	}

	[Fact]
	public void GetConfigScratch()
	{
		GetConfigRequest.Result result = null;
		SSAPI.GetConfig(r => result = r, new Dictionary<string, object> { { "CoinCount", 5 } });
		Assert.True(result.Success, result.Error);
		Assert.Equal("Tabs=2", result.values["Experiments"]);
		server.Dispose();
		SSAPI.GetConfig(r => result = r, new Dictionary<string, object>());
		Assert.False(result.Success);
		Assert.NotNull(result.Error);
		System.Console.WriteLine(result.Error);
	}
}
