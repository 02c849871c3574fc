using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests : GameTest
{
	[Theory]
	[InlineData(59, "within1min")]
	[InlineData(90, "between1MinAnd5Min")]
	[InlineData(300, "between5MinAnd10Min")]
	[InlineData(600, "between10MinAnd20Min")]
	[InlineData(1200, "between20MinAnd30Min")]
	[InlineData(1800, "between30MinAnd1Hour")]
	[InlineData(5400, "between1HourAnd2Hour")]
	[InlineData(7200, "between2HourAnd5Hour")]
	[InlineData(18000, "moreThan5hour")]
	public void AnalyticsTimeBucketsHoldTheirOwnRange(int seconds, string bucket)
	{
		Assert.Equal(bucket, StrategoUtil.GetAnalyticsTimeString(seconds));
	}

	[Fact]
	public void RandomLevelNamesCoverAllThreeTerrains()
	{
		string[] names = Enumerable.Range(0, 100).Select(i => StrategoUtil.GetRandomLevelName("_Battle")).Distinct().OrderBy(n => n).ToArray();

		Assert.Equal(new[] { "DESERT_Battle", "GRASS_Battle", "SNOW_Battle" }, names);
	}
}
