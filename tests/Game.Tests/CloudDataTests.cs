/*
 * Drives the game with TestGame command strings and checks the cloud save popup. One test saves a
 * fresh run to the cloud, moves the device save on to day 5, and loads the cloud copy back. The
 * other shows that a load is refused when this device holds a purchase the cloud copy lacks. Both
 * tests start from NewRunBackToTitle, so each begins on the title with a day-zero run behind it.
 */
using CALMENO;
using Xunit;

[Collection("Game")]
public class CloudDataTests
{
	// 새 판(릴리스, D+0)을 열고 옵션에서 타이틀로 돌아옴
	static void NewRunBackToTitle()
	{
		TestGame.EnterDefence();
		TestGame.Do("tap pageDefence OnClickOptionMenu", "tap pageOption GotoMain", "tap PopupMsg ClickYes", "wait 3");
	}

	[Fact]
	public void ARunSavedToTheCloudComesBackAsSavedAfterItChanged()
	{
		NewRunBackToTitle();
		string strOut = TestGame.Do("tap pageTitle OnShowAchievement");
		Assert.Contains("ACHIEVEMENT_ID_MAWANG_1 100%", strOut);

		strOut = TestGame.Do("tap pageTitle OnShowCloudData", "tap PopupCloudData CloudSave", "screen");
		Assert.Contains("textMsg: Saved", strOut);
		Assert.Contains("textCloudData: Growth Lv : 0 (0 %)\\n\\nLilith ~ D+0", strOut);

		// 판이 나아가 저장됨
		GC.nDay = 5;
		// Only the device save is written here, so the popup can show the two entries differing:
		// D+5 on the device and D+0 in the cloud.
		SaveManager.PlayerDataSave();
		strOut = TestGame.Do("key Escape", "tap PopupCloudData OnClose", "key Escape", "tap pageTitle OnShowCloudData", "screen");
		Assert.Contains("textDeviceData: Growth Lv : 0 (0 %)\\n\\nLilith ~ D+5", strOut);
		Assert.Contains("textCloudData: Growth Lv : 0 (0 %)\\n\\nLilith ~ D+0", strOut);

		strOut = TestGame.Do("tap PopupCloudData CloudLoad", "wait 3", "screen");
		Assert.Contains("page: pageTitle", strOut);
		Assert.Contains("textContinue: Continue", strOut);
		// Loading the cloud copy replaced the local day, taking it from 5 back to 0.
		Assert.Equal(0, GC.nDay);
		strOut = TestGame.Do("tap pageTitle OnContinuingGame", "wait 3", "screen");
		Assert.Contains("textMawangName: Lilith", strOut);
		Assert.Contains("textDay: D+0", strOut);
		Assert.DoesNotContain("Exception", strOut);
	}

	[Fact]
	public void CloudLoadIsRefusedWhenThisDeviceHoldsMorePurchases()
	{
		NewRunBackToTitle();
		TestGame.Do("tap pageTitle OnShowCloudData", "tap PopupCloudData CloudSave", "key Escape");
		// The purchase is added after the cloud save, so the device now holds one more purchase
		// than the cloud copy.
		GC.AddShopPurchase(ShopID.eOriAutoPack);
		GC.nDay = 5;

		string strOut = TestGame.Do("tap PopupCloudData CloudLoad", "wait 3", "screen");
		Assert.Contains("textMsg: The cloud save has fewer purchases than this device", strOut);
		Assert.Contains("page: PopupMsg", strOut);
		// A refused load leaves both the day and the purchase as they were.
		Assert.Equal(5, GC.nDay);
		Assert.True(GC.CheckShopPurchase(ShopID.eOriAutoPack));
	}
}
