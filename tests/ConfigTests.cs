using System;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ConfigTests
{
	[Fact]
	public void MatchConfigRoundTripsAndRejectsShortStrings()
	{
		GameConfig.aimHelper = false; GameConfig.powerups = true; GameConfig.scoreLimit = 7;
		string config = GameConfig.getMatchConfig(12.5f);
		Assert.Equal("12.5,False,True,7", config);
		GameConfig.aimHelper = true; GameConfig.powerups = false; GameConfig.scoreLimit = 1;
		Assert.Equal(12.5f, GameConfig.loadMatchConfig(config));
		Assert.False(GameConfig.aimHelper);
		Assert.True(GameConfig.powerups);
		Assert.Equal(7, GameConfig.scoreLimit);
		Assert.Throws<IndexOutOfRangeException>(() => GameConfig.loadMatchConfig("3,True,False"));
		Assert.False(GameConfig.powerups);
	}

	static float Shifted(bool extend, float t)
	{
		BallMod mod = BallMod.instantiateMod(BallMod.ModType.ModBig);
		mod.start(null, 0);
		if (extend) mod.extend(t); else mod.end(t);
		return mod.getStartTime();
	}

	[Theory]
	[InlineData(true, 0.2f, 0f)]       // ramp-in: extend changes nothing
	[InlineData(true, 5f, 4.5f)]       // hold: the hold restarts now
	[InlineData(true, 15.75f, 15.5f)]  // half-way out: ramps back in from half
	[InlineData(false, 0.25f, -15.5f)] // half-way in: ramps out from half
	[InlineData(false, 5f, -10.5f)]    // hold: the ramp-out starts now
	[InlineData(false, 15.75f, 0f)]    // already ramping out
	public void ModTimingShiftsTheStartTime(bool extend, float t, float start)
	{
		Assert.Equal(start, Shifted(extend, t), 4);
	}
}
