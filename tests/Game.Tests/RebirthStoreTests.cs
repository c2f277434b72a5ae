/*
 * Drives the title screen's maseog store through TestGame command strings, then checks the screen
 * dump and the game state. OpenStore boots fresh data, sets the account growth level and a fixed
 * store random key, and then opens the popup, so the pack offered and its three cards repeat from
 * run to run. BuyPackAndUnlock buys one pack, unlocks one card and presses Escape. The maseog test
 * calls it twice and expects a third purchase to be refused. The real-money test turns the paying
 * flag on for one purchase only.
 */
using CALMENO;
using UnityEngine.Purchasing;
using Xunit;

[Collection("Game")]
public class RebirthStoreTests
{
	// 타이틀에서 마석 상점을 엶. 마석은 게임이 주듯 성장 레벨(레벨당 10)로
	static string OpenStore(int nUserRebirthLv)
	{
		TestGame.Boot();
		TestGame.Do("touch", "wait 3");
		// This is set after the title appears and before the store opens. The test below expects
		// level 1 to show 10 maseog, which pays for exactly two packs priced 5.
		GC.nUserRebirthLv = nUserRebirthLv;
		// A fixed store key, so the cards in each pack are the same on every run; the maseog test
		// depends on which cards its first pack holds.
		GC.SetLong(ValueKey.eRandomRebirthStoreKey, 100000);
		return TestGame.Do("tap pageTitle OnShowDavilShop", "screen");
	}

	// 꾸러미를 사서 나온 카드 가운데 eSkip이 아닌 첫 장을 해금하고, 그 키를 돌려줌
	static ValueKey BuyPackAndUnlock(ValueKey eSkip)
	{
		string strOut = TestGame.Do("tap ScrollItemMaseogStore OnClick", "tap PopupRebirthStore ItemBuy", "screen");
		Assert.Contains("goUnlockCardSelect/textSelectCardTitle: Choose one card to unlock", strOut);
		Assert.Equal(3, PopupRebirthStore.single.listSelectCard.FindAll(item => item.gameObject.activeSelf).Count);
		// Card 1 is taken only when card 0 is eSkip. A second call that passes the first unlock
		// therefore never unlocks the same card again.
		int nCard = PopupRebirthStore.single.listSelectCard[0].data.eKey == eSkip ? 1 : 0;
		ValueKey eKey = PopupRebirthStore.single.listSelectCard[nCard].data.eKey;
		// 카드는 제 이름으로 그려짐
		Assert.Equal(GC.GetRebirthStoreName(eKey), PopupRebirthStore.single.listSelectCard[nCard].itemCard.txtName.text);
		strOut = TestGame.Do("tap ScrollItemRebirthStore#" + nCard + " OnClick", "tap PopupRebirthStore SaveUnlockCard", "screen");
		Assert.Contains(GC.GetRebirthStoreName(eKey) + " unlocked!", strOut);
		Assert.DoesNotContain("goUnlockCardSelect", strOut);
		TestGame.Do("key Escape");
		return eKey;
	}

	[Fact]
	public void MaseogBuysTwoDifferentUnlocksThenTooLittleIsRefused()
	{
		string strOut = OpenStore(1);
		Assert.Contains("PopupRebirthStore(Clone)/textMaseog: 10", strOut);
		Assert.Contains("listItem0/textName: Maseog Pack", strOut);
		Assert.Contains("listItem0/textPrice: 5", strOut);
		Assert.Contains("listItem0/textCnt: (0/31)", strOut);

		strOut = TestGame.Do("tap PopupRebirthStore ShowPackDetail ScrollItemMaseogStore", "screen");
		Assert.Contains("goPackDetail/textDetailTitle: Maseog Pack", strOut);
		Assert.Contains("itemCard/txtName: Astrologer", strOut);
		Assert.Contains("itemCard/txtName: Chosen Compose", strOut);
		Assert.DoesNotContain("goPackDetail", TestGame.Do("tap PopupRebirthStore OnDetailClose", "screen"));

		// 이 씨앗의 첫 꾸러미는 마왕 경험치, 골라서 합성, 몬스터 계승: 골라서 합성을 해금
		ValueKey eFirst = BuyPackAndUnlock(ValueKey.eMWBonusExp1001);
		Assert.Equal(ValueKey.eChoiceComposeMode, eFirst);
		Assert.True(GC.CheckBuyRebirthStoreItem(ValueKey.eChoiceComposeMode));
		ValueKey eSecond = BuyPackAndUnlock(eFirst);
		Assert.NotEqual(eFirst, eSecond);
		Assert.Equal(1, GC.GetRebirthStoreTotalBuyCnt(eFirst));
		Assert.Equal(1, GC.GetRebirthStoreTotalBuyCnt(eSecond));

		// Two purchases at 5 each have spent all 10 maseog. The buy button is not interactable,
		// and tapping ItemBuy anyway must leave the count at 2/31 and open no card selection.
		strOut = TestGame.Do("tap ScrollItemMaseogStore OnClick", "screen");
		Assert.False(PopupRebirthStore.single.btnBuy.interactable);
		strOut = TestGame.Do("tap PopupRebirthStore ItemBuy", "screen");
		Assert.Contains("PopupRebirthStore(Clone)/textMaseog: 0", strOut);
		Assert.Contains("listItem0/textCnt: (2/31)", strOut);
		Assert.DoesNotContain("goUnlockCardSelect", strOut);
		Assert.Equal(2, (int)GC.GetPlayerRebirthStoreData(ValueKey.eRebirthPack1).nBuyCnt);
		Assert.DoesNotContain("Exception", strOut);
	}

	[Fact]
	public void RealMoneyPackEndsUnpaidAndIsGrantedOnlyWhenTheStorePays()
	{
		OpenStore(0);
		// Calls the category handler directly with the second category image instead of tapping
		// it; the list then shows the forbidden items.
		PopupRebirthStore.single.SelectCategoryForbidden(PopupRebirthStore.single.listCategoryImg[1]);
		string strOut = TestGame.Do("screen");
		Assert.Contains("textMsg: Forbidden items are bought with real money", strOut);
		Assert.Contains("listItem0/textName: Succession Pack", strOut);
		Assert.Contains("listItem0/textPrice: $0.99", strOut);

		// Escape first dismisses the forbidden-items message. With the paying flag off, the
		// payment is declined, so neither the shop purchase nor the succession count may change.
		strOut = TestGame.Do("key Escape", "tap ScrollItemMaseogStore OnClick", "tap PopupRebirthStore ItemBuy", "screen");
		Assert.Contains("OnPurchaseFailed: FAIL. Product: 'dm_ori_inherit_monster', PurchaseFailureReason: PaymentDeclined", strOut);
		Assert.DoesNotContain("purchased", strOut);
		Assert.False(GC.CheckShopPurchase(ShopID.eOriInheritMonster));
		Assert.Equal(0, GC.GetRebirthStoreTotalBuyCnt(ValueKey.eSuccessionMon));

		// The flag is reset in finally, so a failed purchase leaves no paid state behind for the
		// later tests in the Game collection.
		StandardPurchasingModule.bPayForTests = true;
		try
		{
			strOut = TestGame.Do("tap PopupRebirthStore ItemBuy", "screen");
		}
		finally
		{
			StandardPurchasingModule.bPayForTests = false;
		}
		Assert.Contains("Receipt is valid", strOut);
		Assert.Contains("textMsg: Succession Pack purchased", strOut);
		Assert.True(GC.CheckShopPurchase(ShopID.eOriInheritMonster));
		Assert.Equal(1, GC.GetRebirthStoreTotalBuyCnt(ValueKey.eSuccessionMon));
		// Once the pack is bought, the button on the first listed item is no longer interactable.
		Assert.False(PopupRebirthStore.single.listItem[0].btn.interactable);
		Assert.DoesNotContain("Exception", strOut);
	}
}
