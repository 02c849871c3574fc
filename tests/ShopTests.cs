using System.Linq;
using Xunit;

public class ShopTests : GameTest
{
	[Fact]
	public void CatalogueAtStartListsItemsPerTypeWithoutTheInvisibleBackgrounds()
	{
		Assert.Equal(new[] { 6, 1, 5, 9, 2, 11 }, Shop.CategoryItems.Select(c => c.itemId));
		Assert.Equal(new[] { 1, 2, 3, 4 }, Shop.AvatarItems.Select(i => i.itemId));
		Assert.Equal(new[] { 20, 21 }, Shop.SlotItems.Select(i => i.itemId));
		Assert.Equal(new[] { 229, 230, 231, 232 }, Shop.UnitItems.Select(i => i.itemId));
		Assert.Equal(new[] { 80, 81 }, Shop.BackgroundItems.Select(i => i.itemId));
		Assert.Equal(new[] { 90 }, Shop.RemoveAdsItems.Select(i => i.itemId));
		Assert.Equal(50, Shop.GetBattleCoinsReward("like"));
	}
}
