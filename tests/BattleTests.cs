/*
 * Checks the game's helper functions, the graveyard panel and two Spine animation timelines.
 * Helper tests call StrategoUtil with fixed inputs. Scene tests build small GameObject trees with
 * the base-class helpers, register them as prefabs under the paths the game loads, and read
 * results back through names, active children, positions and sprite names; unregistered paths come
 * back as placeholders named after the path, which shows which path was asked for. After Login the
 * profile's style ids 230 and 63 replace the tutorial values 229 and overlay_default.
 */
using System.Collections.Generic;
using System.Linq;
using Spine;
using UnityEngine;
using UnityEngine.UI;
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
		// Each lower bound belongs to the bucket above it: 300 seconds is exactly five minutes and
		// lands in between5MinAnd10Min, and 18000, five hours, in moreThan5hour.
		Assert.Equal(bucket, StrategoUtil.GetAnalyticsTimeString(seconds));
	}

	[Fact]
	public void RandomLevelNamesCoverAllThreeTerrains()
	{
		string[] names = Enumerable.Range(0, 100).Select(i => StrategoUtil.GetRandomLevelName("_Battle")).Distinct().OrderBy(n => n).ToArray();

		Assert.Equal(new[] { "DESERT_Battle", "GRASS_Battle", "SNOW_Battle" }, names);
	}

	[Fact]
	public void HelpersGiveColoursGridSquaresTimesAndDifficulty()
	{
		Assert.Equal("red blue blue", string.Join(" ", new[] { 1, 2, 0 }.Select(StrategoUtil.GetColorString)));
		// Square 37 splits into x 7 and y 3, as with squares numbered y * 10 + x, and GetSquare(7,
		// 3) rebuilds 37.
		Assert.Equal(7, StrategoUtil.GetXFromSquare(37));
		Assert.Equal(3, StrategoUtil.GetYFromSquare(37));
		Assert.Equal(37, StrategoUtil.GetSquare(7, 3));
		// 3725 seconds is 1 h 2 min 5 s; 90000 seconds shows 25 hours, so hours do not wrap at a
		// day, and the short form drops the hours only when they are zero.
		Assert.Equal("01:02:05", StrategoUtil.GetTimeString(3725));
		Assert.Equal("25:00:00", StrategoUtil.GetTimeString(90000));
		Assert.Equal("02:05", StrategoUtil.GetTimeString(125, true));
		Assert.Equal("01:02:05", StrategoUtil.GetTimeString(3725, true));
		Assert.Equal("Easy Normal Hard Hard", string.Join(" ", new[] { 1, 2, 3, 0 }.Select(StrategoUtil.GetDifficultyString)));
	}

	[Theory]
	[InlineData("Campaign_4", "SNOW")]
	[InlineData("Campaign_0", "GRASS")]
	[InlineData("Campaign_2", "DESERT")]
	[InlineData("GRASS_Battle", "GRASS")]
	[InlineData("SNOW_Battle", "SNOW")]
	[InlineData("Tutorial", "DESERT")]
	public void LevelTerrainFollowsTheLoadedLevel(string level, string terrain)
	{
		Application.LoadLevelAsync(level);

		Assert.Equal(terrain, StrategoUtil.GetLevelTerrain());
	}

	private static FieldUnitLabelSprite LabelSprite(GameObject parent)
	{
		FieldUnitLabelSprite label = Add<FieldUnitLabelSprite>("label", parent);
		foreach (string nr in "1 2 3 4 5 6 7 8 9 10 B F S".Split(' '))
		{
			Set(label, "Nr" + nr, Child("Nr" + nr, label.gameObject));
		}
		return label;
	}

	private static string Shown(Transform parent)
	{
		return string.Join(" ", Enumerable.Range(0, parent.childCount).Select(parent.GetChild).Where(t => t.gameObject.activeSelf).Select(t => t.name));
	}

	[Theory]
	[InlineData(false, "F S 9 8 7 6 5 4 3 2 1 B")]
	[InlineData(true, "F S 2 3 4 5 6 7 8 9 10 B")]
	public void RankLabelsFollowTheRankOrder(bool tenIsHighest, string labels)
	{
		// Rank 0 is F, 1 is S and 11 is B either way; ranks 2 to 10 show as 11 minus the rank
		// unless ten is highest, so rank 2 reads 9 or 2.
		GameModel.Instance.TenIsHighestRank = tenIsHighest;
		FieldUnitLabelSprite sprite = LabelSprite(null);
		IEnumerable<int> ranks = Enumerable.Range(0, 12);

		Assert.Equal(labels, string.Join(" ", ranks.Select(StrategoUtil.GetRankLabel)));
		// Substring(2) drops the Nr prefix, which works only while ShowRank leaves exactly one Nr
		// child active.
		Assert.Equal(labels, string.Join(" ", ranks.Select(r => { sprite.ShowRank(r); return Shown(sprite.transform).Substring(2); })));
	}

	[Fact]
	public void GetUnitSpawnsTheStylesPrefabForTheRankWithItsLabelAndColour()
	{
		GameModel.Instance.IsTutorial = true;
		string[] names = "Flag_12 Spy_1 Scout_2 Miner_3 Sergeant_4 Lieutenant_5 Captain_6 Major_7 Colonel_8 General_9 Marshal_10 Bomb_11".Split(' ');
		// No prefab is registered for these paths, so each clone is named after its placeholder's
		// path, here style 229 in tutorial mode.
		Assert.Equal(names.Select(n => "Units/Field/229/Unit" + n + "(Clone)"), Enumerable.Range(0, 12).Select(r => StrategoUtil.GetUnit(r).name));

		GameObject prefab = new GameObject("UnitMiner_3");
		prefab.AddComponent<UnitScript>().label = LabelSprite(prefab);
		UnitAnimationScript skins = Add<UnitAnimationScript>("skins", prefab);
		Child("red", skins.gameObject);
		Child("blue", skins.gameObject);
		EngineHost.RegisterPrefab("Units/Field/230/UnitMiner_3", prefab);
		Login("anna");

		GameObject unit = StrategoUtil.GetUnit(3, "blue");
		Assert.Equal("UnitMiner_3(Clone)", unit.name);
		Assert.Equal("Nr8", Shown(unit.GetComponent<UnitScript>().label.transform));
		Assert.Equal("blue", Shown(unit.GetComponentInChildren<UnitAnimationScript>().transform));
		Assert.Equal("Units/Animation/230/UnitSpy_1(Clone)", StrategoUtil.GetUnit(1, "red", false).name);
	}

	private static List<UnitInfoObject> Units(params int[] ranks)
	{
		return ranks.Select(r => new UnitInfoObject { rank = r }).ToList();
	}

	private static string Items(GraveyardSide side)
	{
		return string.Join(" | ", Enumerable.Range(0, side.transform.childCount).Select(c => side.transform.GetChild(c).GetComponent<GraveyardItem>()).Select(i => $"{i.name} {i.transform.localPosition.x},{i.transform.localPosition.y} {i.amountText.text} {i.unitImage.sprite.name} {i.overlay.sprite.name}"));
	}

	[Fact]
	public void GraveyardShowsOneItemPerRankInTwoColumnsRefreshesAndIsRemovedToThePool()
	{
		GraveyardItem prefab = Add<GraveyardItem>("GraveyardItem");
		prefab.unitImage = Add<Image>("unit", prefab.gameObject);
		prefab.overlay = Add<Image>("overlay", prefab.gameObject);
		prefab.amountText = Label("amount", prefab.gameObject);
		EngineHost.RegisterPrefab("Menus/GraveyardItem", prefab.gameObject);
		GraveyardSide side = Add<GraveyardSide>("Graveyard");
		side.leftSide = true;
		GameModel.Instance.IsTutorial = true;
		// The left side shows only the first list, in red; the right side later shows the second
		// list in blue.
		side.Init(Units(3), Units(5));
		Assert.Equal("graveyardItem_3 0,0 1 Graveyard/229/red_3 Items/2/overlay_default", Items(side));
		side.RemoveAllGraveyardItems();
		Login("anna");
		side.useDefaultOverlay = false;
		side.Init(Units(3, 10, 11, 3, 0), Units(5));
		// Rank 10 goes from 1 to 3; the call for 2 leaves this red side's counts alone, so rank 3
		// keeps the 2 from its two entries.
		side.AddUnitAmount(1, 10, 2);
		side.AddUnitAmount(2, 3);

		// Items fill two columns 225 apart and rows 200 apart going down: the fourth item sits at
		// 225,-200.
		string items = "graveyardItem_0 0,0 1 Graveyard/230/red_0 Items/2/overlay_63 | graveyardItem_11 225,0 1 Graveyard/230/red_11 Items/2/overlay_63 | graveyardItem_3 0,-200 2 Graveyard/230/red_3 Items/2/overlay_63 | graveyardItem_10 225,-200 3 Graveyard/230/red_10 Items/2/overlay_63";
		Assert.Equal(items, Items(side));
		MultiplayerManager.Profiles.UserProfileData.UpdateUnitStyleId(229);
		MultiplayerManager.Profiles.UserProfileData.UpdateBoardStyleId(72);
		// Unit sprites follow the profile's unit style and overlays its board style, so after the
		// updates 230 becomes 229 and 63 becomes 72.
		side.UpdateUnitStyle();
		side.UpdateBackground();
		Assert.Equal(items.Replace("/230/", "/229/").Replace("_63", "_72"), Items(side));

		GameObject[] spawned = Enumerable.Range(0, 4).Select(c => side.transform.GetChild(c).gameObject).ToArray();
		side.RemoveAllGraveyardItems();
		Assert.Equal(0, side.transform.childCount);
		side.leftSide = false;
		side.useDefaultOverlay = true;
		side.Init(Units(3), Units(5, 5));
		Assert.Equal("graveyardItem_5 0,0 2 Graveyard/229/blue_5 Items/2/overlay_default", Items(side));
		// The new item is one of the four removed ones, taken back from the pool rather than
		// spawned anew.
		Assert.Contains(side.transform.GetChild(0).gameObject, spawned);
	}

	[Theory]
	[InlineData(0.5f, 1f, 33f, 33f, 2f, 1f)]
	[InlineData(1.25f, 1f, 0f, 175f, 4.5f, 1.75f)]
	[InlineData(1.75f, 1f, 0f, -175f, 5.5f, 1.25f)]
	[InlineData(1.25f, 0.5f, 0f, 87.5f, 3.25f, 1.375f)]
	[InlineData(4f, 1f, 10f, -10f, 8f, 0f)]
	[InlineData(4f, 0.5f, 10f, 0f, 5f, 0.5f)]
	public void TimelinesTurnAndScaleTheBoneBeforeBetweenAndAfterTheKeys(float time, float alpha, float rotation, float turned, float scaleX, float scaleY)
	{
		Skeleton skeleton = new Skeleton();
		Bone bone = new Bone(new BoneData { scaleX = 2 });
		bone.rotation = rotation;
		skeleton.bones.Add(new Bone(new BoneData()));
		skeleton.bones.Add(bone);
		RotateTimeline rotate = new RotateTimeline(3) { BoneIndex = 1 };
		rotate.SetFrame(0, 1, 170);
		rotate.SetFrame(1, 2, -170);
		rotate.SetFrame(2, 3, 350);
		ScaleTimeline scale = new ScaleTimeline(2) { boneIndex = 1, frames = new float[] { 1, 2, 2, 3, 4, 0 } };

		// Before the first key nothing changes. At 1.25 the turn from 170 to -170 takes the short
		// way through 180, giving 175; at 1.75, 185 wraps to -175; past the last key 350 counts as
		// -10. Alpha 0.5 goes halfway: 0 to 175 gives 87.5, 10 to -10 gives 0.
		rotate.Apply(skeleton, 0, time, null, alpha);
		// Scale keys multiply the data scale from (1: 2, 2) to (3: 4, 0): at 1.25 x is 2.25 times
		// 2, so 4.5, and y 1.75; past the last key x is 8 and y 0, and alpha 0.5 from 2,1 gives
		// 5,0.5.
		scale.Apply(skeleton, 0, time, null, alpha);

		Assert.Equal(turned, bone.rotation, 3);
		Assert.Equal(scaleX, bone.scaleX, 3);
		Assert.Equal(scaleY, bone.scaleY, 3);
	}
}
