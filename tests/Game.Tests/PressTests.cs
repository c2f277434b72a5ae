using CALMENO;
using Xunit;

[Collection("Game")]
public class PressTests
{
	// 게임이 막아 둔 버튼, 미리 보기 줄의 카드, 인스펙터에 이을 수 없는 메서드는 눌리지 않고 아무것도 바꾸지 않음
	[Fact]
	public void WhatTheGameHasMadeUnpressableChangesNothing()
	{
		TestGame.Boot();
		string strOut = TestGame.Do("touch", "wait 3", "tap Purchaser RealProcess originalautopackage",
			"tap pageTitle OnCharSelect", "tap pageTitle InitSuccession", "tap pageTitle ChangeDiff 1", "screen");
		// RealProcess is refused, and the pack is not recorded as bought.
		Assert.Contains("no RealProcess(originalautopackage) on Purchaser", strOut);
		Assert.False(GC.CheckShopPurchase(ShopID.eOriAutoPack));
		// Nothing has been cleared, so the right arrow is disabled, the tap is refused and the
		// title stays Normal.
		Assert.Contains("pageTitle ChangeDiff: btnDiffSelectRight can't be pressed", strOut);
		Assert.Contains("textDiffTitle: Normal", strOut);

		// 둘째 날은 떠돌이 몬스터: 금화 20이 드는 고용은 금화 19로 막힘
		TestGame.EnterDefence(TaskKey.eEvent, TaskKey.eEvent);
		// A fixed random key keeps the second day's event the same on every run.
		GC.SetInt(ValueKey.eRandomKey, 1002);
		strOut = TestGame.Do("tap ActionCard#4 OnClick", "wait 2");
		// ActionCard#4 is a preview card, so the tap is refused and the day stays at 0.
		Assert.Contains("ActionCard#4 OnClick: ActionCard#4 can't be pressed", strOut);
		Assert.Equal(0, GC.nDay);
		// The first day's event is played out before the gold is cut to 19.
		TestGame.Do("tap ActionCard#1 OnClick", "wait 2", "tap EventDistItem#0 OnSelect", "wait 3");
		GC.nGold = 19;
		strOut = TestGame.Do("tap ActionCard#1 OnClick", "wait 2", "tap EventDistItem#0 OnSelect", "screen");
		Assert.Contains("txtEventDesc: A wandering monster comes looking for work.", strOut);
		Assert.Contains("EventDistItem#0 OnSelect: btnDist can't be pressed", strOut);
		// The refused hire keeps the gold and stays in the event UI.
		Assert.Equal(19, GC.nGold);
		Assert.Equal(UIActionType.eActionEvent, GC.eDungeonUIType);
	}
}
