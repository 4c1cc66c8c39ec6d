using UnityEngine;
using Xunit;

public class DebugToolsTests
{
	[Fact]
	public void FpsCounterMeasuresTheFrameRateOfTheLoop()
	{
		EngineLoop.Clear();
		for (int i = 0; i < 180; i++)
		{
			EngineLoop.Frame(1.0f / 60.0f);
			FPSCounter.Update();
		}
		Assert.InRange(FPSCounter.now, 58, 62);
		Assert.Contains("NOW: " + FPSCounter.now.ToString("F2"), FPSCounter.GetFPSInfoAsString());
	}
}
