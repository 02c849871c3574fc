using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	private static T Menu<T>(string name, GameObject parent, bool closeOthers, bool keepOpen) where T : MenuBase
	{
		T menu = Add<T>(name, parent);
		menu.menu = Child("menu", menu.gameObject);
		menu.content = Child("content", menu.gameObject);
		Set(menu, "_closeOtherMenus", closeOthers);
		Set(menu, "_keepOpen", keepOpen);
		return menu;
	}

	[Fact]
	public void OpenScalesTheMenuInShowsTheContentWhenDoneAndClosesTheOtherMenus()
	{
		GameObject menus = new GameObject("Menus");
		ResetProgressMenu other = Menu<ResetProgressMenu>("Other", menus, false, false);
		ResetProgressMenu kept = Menu<ResetProgressMenu>("Kept", menus, false, true);
		GuideMenu guide = Menu<GuideMenu>("Guide", menus, true, false);
		guide.Page1 = Child("Page1", guide.gameObject);
		guide.Page2 = Child("Page2", guide.gameObject);

		guide.Show();

		Assert.False(other.gameObject.activeSelf);
		Assert.True(kept.gameObject.activeSelf);
		Assert.False(guide.content.activeSelf);
		Assert.Equal(0f, guide.menu.transform.localScale.x);

		EngineHost.Step();
		EngineHost.Step();
		Assert.InRange(guide.menu.transform.localScale.x, 0.01f, 1.5f);
		Assert.False(guide.content.activeSelf);

		EngineHost.Run(0.3f);
		Assert.Equal(Vector3.one, guide.menu.transform.localScale);
		Assert.True(guide.content.activeSelf);

		guide.Close();
		Assert.False(guide.gameObject.activeSelf);
	}
}
