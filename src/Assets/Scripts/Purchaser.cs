/*
 * Registers fourteen consumable in-app products with Unity IAP, starts purchases and price lookups
 * from a CALMENO.ShopID, restores transactions on Apple platforms, and grants in-game packs once a
 * receipt has been validated. Awake keeps a single persistent instance and starts initialization,
 * which finishes asynchronously in OnInitialized by filling two static fields; every purchase,
 * price and restore call checks those fields first. A purchase goes from BuyProductByShopID
 * through GetIDFromShopID to InitiatePurchase. The store later calls back into ProcessPurchase,
 * which validates the receipt and passes the internal product ID to RealProcess. RealProcess
 * grants the matching pack, saves player data and refreshes an open store popup.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

/// <summary>
/// The IStoreListener implementation makes this object the receiver of Unity IAP callbacks:
/// OnInitialized, OnInitializeFailed, ProcessPurchase and OnPurchaseFailed.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{

    // 인앱 상품 ID 
    private static string kIDOriginalMawangPackage = "originalmawangpackage";
    private static string kIDOriginalAutoPackage = "originalautopackage";
    private static string kIDOriginalMawangCompletePackage = "originalmawangcompletepackage";
    private static string kIDOriginalMawangBoostPackage = "originalmawangboostpackage";
    private static string kIDOriginalMonsterPackage = "originalmonsterpackage";
    private static string kIDOriginalMonsterFullPackage = "originalmonsterfullpackage";
    private static string kIDOriginalRoomPackage = "originalroompackage";
    private static string kIDOriginalDungeonPackage = "originaldungeonpackage";
    private static string kIDOriginalMawangRebecca = "originalmawangrebecca";
    private static string kIDOriginalMawangEmma = "originalmawangemma";
    private static string kIDOriginalMawangTania = "originalmawangtania";
    private static string kIDOriginalMawangFloria = "originalmawangfloria";
    private static string kIDOriginalMawangMeriel = "originalmawangmeriel";
    private static string kIDOriginalInheritMonster = "originalinheritmonster";

    /// <summary>
    /// Store-side IDs, paired one-to-one with the internal IDs above. InitializePurchasing
    /// registers each one under both GooglePlay.Name and AppleAppStore.Name, so either store is
    /// asked for the same string. For example, internal "originalmawangpackage" is requested as
    /// "dm_ori_mw_package".
    /// </summary>
    private static string kGoogleNonCSOriginalMawangPackage = "dm_ori_mw_package";
    private static string kGoogleNonCSAutoPackage = "dm_ori_auto_package";
    private static string kGoogleNonCSMawangCompletePackage = "dm_ori_mw_complete_package";
    private static string kGoogleNonCSMawangBoostPackage = "dm_mw_boost_package";
    private static string kGoogleNonCSMonsterPackage = "dm_ori_fusion_package";
    private static string kGoogleNonCSMonsterFullPackage = "dm_ori_inherit_monster_package";
    private static string kGoogleNonCSRoomPackage = "dm_ori_specialroom_package";
    private static string kGoogleNonCSDungeonPackage = "dm_ori_dungeon_package";
    private static string kGoogleNonCSMawangRebecca = "dm_ori_mw_rebecca";
    private static string kGoogleNonCSMawangEmma = "dm_ori_mw_emma";
    private static string kGoogleNonCSMawangTania = "dm_ori_mw_tania";
    private static string kGoogleNonCSMawangFloria = "dm_ori_mw_floria";
    private static string kGoogleNonCSMawangMeriel = "dm_ori_mw_meriel";
    private static string kGoogleNonCSInheritMonster = "dm_ori_inherit_monster";

    /// <summary>
    /// Set by the first instance to run Awake. Any later instance destroys itself, so this keeps
    /// pointing at the surviving object.
    /// </summary>
    public static Purchaser single;

    /// <summary>
    /// Static, so they outlive any single instance. Both stay null until OnInitialized runs, and
    /// IsInitialized requires both to be non-null.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    private static Action<bool> onPurchaseResult;

    /// <summary>
    /// Runs before any other method on this object, so initialization starts as soon as the first
    /// Purchaser exists.
    /// </summary>
    void Awake()
    {
        if (single != null)
        {
            // The whole GameObject is destroyed, not just this component, so a duplicate created
            // by reloading a scene leaves nothing behind.
            GameObject.Destroy(gameObject);
            // Returning here keeps the duplicate from overwriting single or starting a second
            // initialization.
            return;
        }
        single = this;
        // Keeps the listener alive across scene loads, because store callbacks can arrive after
        // the scene that created it has unloaded.
        GameObject.DontDestroyOnLoad(gameObject);

        // While the static controller is still set from an earlier instance, this does nothing.
        TryInitialize();
    }

    /// <summary>
    /// Public entry point for retrying after OnInitializeFailed. It only tests the controller,
    /// while InitializePurchasing checks both fields again.
    /// </summary>
    public void TryInitialize()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Builds the product catalog and hands it to Unity IAP. The call returns before the store
    /// answers; the outcome arrives later in OnInitialized or OnInitializeFailed.
    /// </summary>
    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        // The builder collects product definitions. Nothing is sent to a store until
        // UnityPurchasing.Initialize below.
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Each AddProduct keys the product by its internal ID, which is what
        // controller.products.WithID and definition.id use later. The IDs table supplies the
        // store-specific ID per store. Every product here is Consumable, so guarding against
        // granting a pack again is done in RealProcess, which returns early when
        // GC.CheckShopPurchase is true for the pack.
        builder.AddProduct(kIDOriginalMawangPackage, ProductType.Consumable, new IDs() {
                { kGoogleNonCSOriginalMawangPackage, GooglePlay.Name },
                { kGoogleNonCSOriginalMawangPackage, AppleAppStore.Name }
            }
        );

        builder.AddProduct(kIDOriginalAutoPackage, ProductType.Consumable, new IDs() {
                { kGoogleNonCSAutoPackage, GooglePlay.Name },
                { kGoogleNonCSAutoPackage, AppleAppStore.Name }
            }
        );

        builder.AddProduct(kIDOriginalMawangCompletePackage, ProductType.Consumable, new IDs() {
                { kGoogleNonCSMawangCompletePackage, GooglePlay.Name },
                { kGoogleNonCSMawangCompletePackage, AppleAppStore.Name }
            }
        );

        builder.AddProduct(kIDOriginalMawangBoostPackage, ProductType.Consumable, new IDs() {
                { kGoogleNonCSMawangBoostPackage, GooglePlay.Name },
                { kGoogleNonCSMawangBoostPackage, AppleAppStore.Name }
            }
        );

        builder.AddProduct(kIDOriginalMonsterPackage, ProductType.Consumable, new IDs() {
                { kGoogleNonCSMonsterPackage, GooglePlay.Name },
                { kGoogleNonCSMonsterPackage, AppleAppStore.Name }
            }
        );

        builder.AddProduct(kIDOriginalMonsterFullPackage, ProductType.Consumable, new IDs() {
                { kGoogleNonCSMonsterFullPackage, GooglePlay.Name },
                { kGoogleNonCSMonsterFullPackage, AppleAppStore.Name }
            }
        );

        builder.AddProduct(kIDOriginalRoomPackage, ProductType.Consumable, new IDs() {
                { kGoogleNonCSRoomPackage, GooglePlay.Name },
                { kGoogleNonCSRoomPackage, AppleAppStore.Name }
            }
        );

        builder.AddProduct(kIDOriginalDungeonPackage, ProductType.Consumable, new IDs() {
                { kGoogleNonCSDungeonPackage, GooglePlay.Name },
                { kGoogleNonCSDungeonPackage, AppleAppStore.Name }
            }
        );

        builder.AddProduct(kIDOriginalMawangRebecca, ProductType.Consumable, new IDs() {
                { kGoogleNonCSMawangRebecca, GooglePlay.Name },
                { kGoogleNonCSMawangRebecca, AppleAppStore.Name }
            }
        );

        builder.AddProduct(kIDOriginalMawangEmma, ProductType.Consumable, new IDs() {
                { kGoogleNonCSMawangEmma, GooglePlay.Name },
                { kGoogleNonCSMawangEmma, AppleAppStore.Name }
            }
        );

        builder.AddProduct(kIDOriginalMawangTania, ProductType.Consumable, new IDs() {
                { kGoogleNonCSMawangTania, GooglePlay.Name },
                { kGoogleNonCSMawangTania, AppleAppStore.Name }
            }
        );

        builder.AddProduct(kIDOriginalMawangFloria, ProductType.Consumable, new IDs() {
                { kGoogleNonCSMawangFloria, GooglePlay.Name },
                { kGoogleNonCSMawangFloria, AppleAppStore.Name }
            }
        );

        builder.AddProduct(kIDOriginalMawangMeriel, ProductType.Consumable, new IDs() {
                { kGoogleNonCSMawangMeriel, GooglePlay.Name },
                { kGoogleNonCSMawangMeriel, AppleAppStore.Name }
            }
        );

        // The last of the fourteen definitions. A new product also needs a constant pair, a case
        // in GetIDFromShopID and a branch in RealProcess.
        builder.AddProduct(kIDOriginalInheritMonster, ProductType.Consumable, new IDs() {
                { kGoogleNonCSInheritMonster, GooglePlay.Name },
                { kGoogleNonCSInheritMonster, AppleAppStore.Name }
            }
        );

        // Passing this registers the object as listener, so the callbacks in the IStoreListener
        // section are invoked on it.
        UnityPurchasing.Initialize(this, builder);
    }


    /// <summary>
    /// Both references are required: BuyProductID and GetProductPrice use the controller, and
    /// RestorePurchases uses the extension provider.
    /// </summary>
    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// A ShopID with no case in GetIDFromShopID produces string.Empty, and that empty ID is what
    /// BuyProductID looks up.
    /// </summary>
    public void BuyProductByShopID(CALMENO.ShopID eID)
    {
        BuyProductID(GetIDFromShopID(eID));
    }

    /// <summary>
    /// Maps a shop enum to the internal ID, not the store-specific one, because the controller's
    /// product collection is keyed by the IDs given to AddProduct. For example, eOriRebecca gives
    /// "originalmawangrebecca", which the store knows as "dm_ori_mw_rebecca".
    /// </summary>
    public string GetIDFromShopID(CALMENO.ShopID eID)
    {
        switch(eID)
        {
            case CALMENO.ShopID.eOriMawangPack:
                return kIDOriginalMawangPackage;
            case CALMENO.ShopID.eOriAutoPack:
                return kIDOriginalAutoPackage;
            case CALMENO.ShopID.eOriMawangFullPack:
                return kIDOriginalMawangCompletePackage;
            case CALMENO.ShopID.eOriBoostPack:
                return kIDOriginalMawangBoostPackage;
            case CALMENO.ShopID.eOriMonsterPack:
                return kIDOriginalMonsterPackage;
            case CALMENO.ShopID.eOriMonsterFullPack:
                return kIDOriginalMonsterFullPackage;
            case CALMENO.ShopID.eOriRoomPack:
                return kIDOriginalRoomPackage;
            case CALMENO.ShopID.eOriDungeonPack:
                return kIDOriginalDungeonPackage;
            case CALMENO.ShopID.eOriRebecca:
                return kIDOriginalMawangRebecca;
            case CALMENO.ShopID.eOriEmma:
                return kIDOriginalMawangEmma;
            case CALMENO.ShopID.eOriTania:
                return kIDOriginalMawangTania;
            case CALMENO.ShopID.eOriFloria:
                return kIDOriginalMawangFloria;
            case CALMENO.ShopID.eOriMeriel:
                return kIDOriginalMawangMeriel;
            case CALMENO.ShopID.eOriInheritMonster:
                return kIDOriginalInheritMonster;
        }

        // Reached for any enum value without a case. Callers get an empty string rather than an
        // exception.
        return string.Empty;
    }

    /// <summary>
    /// Only starts the purchase. The outcome comes later through ProcessPurchase or
    /// OnPurchaseFailed. Every failure path here is only logged, so the caller gets no return value
    /// or signal.
    /// </summary>
    void BuyProductID(string productId)
    {
        try
        {
            if (IsInitialized())
            {
                // Looks up by internal ID, so an ID that was never added in InitializePurchasing
                // returns no product.
                Product product = m_StoreController.products.WithID(productId);

                // availableToPurchase is false for products the store did not return during
                // initialization, so those are refused here instead of at the store.
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // Hands control to the store's purchase UI. This method returns right away.
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        catch (Exception e)
        {
            // Catches every exception type, so a store error never reaches the UI code that asked
            // for the purchase.
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }

    /// <summary>
    /// The price string comes from store metadata loaded during initialization, so it is only
    /// available after OnInitialized. Before that, callers receive the literal "Error" and must
    /// handle it as text.
    /// </summary>
    public string GetProductPrice(CALMENO.ShopID eID)
    {
        // 이하 상점팝업 상품 목록 갱신시, 혹은 구매 시도할 때마다 호출할 것
        if (IsInitialized())
        {
            // Formatted by the store with currency symbol and locale, so callers should display it
            // as it is and not parse it.
            return m_StoreController.products.WithID(GetIDFromShopID(eID)).metadata.localizedPriceString;
        }
        else
        {
            return "Error";
        }
    }

    /// <summary>
    /// Only acts on iPhone and macOS players. Restored transactions come back one by one through
    /// ProcessPurchase and then RealProcess, where the already-purchased check decides whether
    /// anything is granted again.
    /// </summary>
    public void RestorePurchases()
    {
        // 복원 버튼 같은 거 누르면 호출
        // initializePurchasing. 이후 및 로컬라이즈 정보 등 메타데이터가 유효하지 않으면 호출되지 않는 점에 유의할 것

        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then no purchases
                // are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// Both static references stay null, so IsInitialized stays false and every purchase, price and
    /// restore call fails until TryInitialize is called again and succeeds.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Called by Unity IAP for each completed transaction, including those from RestorePurchases.
    /// It returns Complete whether the receipt is valid or not, and whether or not RealProcess
    /// grants anything, so the store treats every transaction that reaches the end as finished.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Starts true, and only an IAPSecurityException from Validate sets it to false. Other
        // exception types are not caught here and leave ProcessPurchase before it returns.
        bool validPurchase = true;

        // Built from the Google Play and Apple key data and the app's identifier, so receipts
        // signed for another app identifier fail validation.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
        
            // On Google Play, result will have a single product enumerated.
            // On Apple stores, receipts contain multiple products.
        try
        {
                // Checks the receipt signature and parses it. It throws IAPSecurityException when
                // the receipt does not validate.
                var result = validator.Validate(args.purchasedProduct.receipt);
                // For informational purposes, we list the receipt(s)
                Debug.Log("Receipt is valid. Contents:");
                // Logging only. The grant below is chosen from
                // args.purchasedProduct.definition.id, not from the productIDs listed in the
                // receipt.
                foreach (IPurchaseReceipt productReceipt in result)
                {
                    Debug.Log(productReceipt.productID);
                    Debug.Log(productReceipt.purchaseDate);
                    Debug.Log(productReceipt.transactionID);
                }
        }
        catch (IAPSecurityException)
        {
                Debug.Log("Invalid receipt, not unlocking content");
                // Nothing is granted, but the method still falls through to return Complete.
                validPurchase = false;
        }
        
        if (validPurchase)
        {
            // definition.id is the internal ID, for example "originaldungeonpackage" and not
            // "dm_ori_dungeon_package", which is why RealProcess compares against the kID
            // constants.
            RealProcess(args.purchasedProduct.definition.id);
        }

        return PurchaseProcessingResult.Complete;
    }
    //     
    // --- IStoreListener
    //

    protected void RealProcess(string strID)
    {
        // Each of the fourteen branches repeats the same steps with its own ShopID and ValueKey,
        // which share a member name. The steps are: return early if GC.CheckShopPurchase is true,
        // call GC.BuyRebirthStore once, walk the pack's listDetail, record the ShopID with
        // GC.AddShopPurchase, and show string UI0272 with [V1] replaced by the pack name.
        // Comparison is ordinal, so IDs must match exactly, including case.
        if (String.Equals(strID, kIDOriginalMawangPackage, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            // An early return here skips the save and the popup refresh at the end of the method,
            // so a repeated pack changes nothing.
            if (GC.CheckShopPurchase(CALMENO.ShopID.eOriMawangPack))
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            CALMENO.ValueKey eID = CALMENO.ValueKey.eOriMawangPack;
            // The quantity is always 1. This is a ValueKey, a different enum from the ShopID used
            // for the checks.
            GC.BuyRebirthStore(eID, 1);
            // Pack definition: listDetail holds the entries this pack may unlock, and strName is
            // used in the message below.
            CALMENO.RebirthStorePackData csvData = BData.GetRebirthStorePackData(eID);

            for (int i = 0; i < csvData.listDetail.Count; ++i)
            {
                // An entry is unlocked only while its BData nMax is greater than the GC count. For
                // example, with nMax 3, a count of 2 unlocks it and a count of 3 skips it. An
                // empty listDetail makes no unlock calls.
                if (BData.GetRebirthStore(csvData.listDetail[i]).nMax > GC.GetRebirthStoreTotalBuyCnt(csvData.listDetail[i]))
                {
                    GC.UnlockRebirthStoreItem(eID, csvData.listDetail[i]);
                }
            }

            // Recorded only after the unlock loop, and this record is what the early-return check
            // at the top of the branch reads.
            GC.AddShopPurchase(CALMENO.ShopID.eOriMawangPack);

            // 결제 완료 메시지
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", csvData.strName), true, false);
        }
        else if (String.Equals(strID, kIDOriginalAutoPackage, StringComparison.Ordinal))
        {
            // Same steps as the first branch, with eOriAutoPack for both ShopID and ValueKey.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            if (GC.CheckShopPurchase(CALMENO.ShopID.eOriAutoPack))
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            CALMENO.ValueKey eID = CALMENO.ValueKey.eOriAutoPack;
            GC.BuyRebirthStore(eID, 1);
            CALMENO.RebirthStorePackData csvData = BData.GetRebirthStorePackData(eID);

            for (int i = 0; i < csvData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(csvData.listDetail[i]).nMax > GC.GetRebirthStoreTotalBuyCnt(csvData.listDetail[i]))
                {
                    GC.UnlockRebirthStoreItem(eID, csvData.listDetail[i]);
                }
            }

            GC.AddShopPurchase(CALMENO.ShopID.eOriAutoPack);

            // 결제 완료 메시지
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", csvData.strName), true, false);
        }

        else if (String.Equals(strID, kIDOriginalMawangCompletePackage, StringComparison.Ordinal))
        {
            // The ShopID here is eOriMawangFullPack, while the constant is named "Complete";
            // GetIDFromShopID pairs them in the same way.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            if (GC.CheckShopPurchase(CALMENO.ShopID.eOriMawangFullPack))
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            CALMENO.ValueKey eID = CALMENO.ValueKey.eOriMawangFullPack;
            GC.BuyRebirthStore(eID, 1);
            CALMENO.RebirthStorePackData csvData = BData.GetRebirthStorePackData(eID);

            for (int i = 0; i < csvData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(csvData.listDetail[i]).nMax > GC.GetRebirthStoreTotalBuyCnt(csvData.listDetail[i]))
                {
                    GC.UnlockRebirthStoreItem(eID, csvData.listDetail[i]);
                }
            }

            GC.AddShopPurchase(CALMENO.ShopID.eOriMawangFullPack);

            // 결제 완료 메시지
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", csvData.strName), true, false);
        }

        else if (String.Equals(strID, kIDOriginalMawangBoostPackage, StringComparison.Ordinal))
        {
            // Same steps, with eOriBoostPack.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            if (GC.CheckShopPurchase(CALMENO.ShopID.eOriBoostPack))
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            CALMENO.ValueKey eID = CALMENO.ValueKey.eOriBoostPack;
            GC.BuyRebirthStore(eID, 1);
            CALMENO.RebirthStorePackData csvData = BData.GetRebirthStorePackData(eID);

            for (int i = 0; i < csvData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(csvData.listDetail[i]).nMax > GC.GetRebirthStoreTotalBuyCnt(csvData.listDetail[i]))
                {
                    GC.UnlockRebirthStoreItem(eID, csvData.listDetail[i]);
                }
            }

            GC.AddShopPurchase(CALMENO.ShopID.eOriBoostPack);

            // 결제 완료 메시지
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", csvData.strName), true, false);
        }

        else if (String.Equals(strID, kIDOriginalMonsterPackage, StringComparison.Ordinal))
        {
            // Same steps, with eOriMonsterPack.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            if (GC.CheckShopPurchase(CALMENO.ShopID.eOriMonsterPack))
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            CALMENO.ValueKey eID = CALMENO.ValueKey.eOriMonsterPack;
            GC.BuyRebirthStore(eID, 1);
            CALMENO.RebirthStorePackData csvData = BData.GetRebirthStorePackData(eID);

            for (int i = 0; i < csvData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(csvData.listDetail[i]).nMax > GC.GetRebirthStoreTotalBuyCnt(csvData.listDetail[i]))
                {
                    GC.UnlockRebirthStoreItem(eID, csvData.listDetail[i]);
                }
            }

            GC.AddShopPurchase(CALMENO.ShopID.eOriMonsterPack);

            // 결제 완료 메시지
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", csvData.strName), true, false);
        }

        else if (String.Equals(strID, kIDOriginalMonsterFullPackage, StringComparison.Ordinal))
        {
            // Same steps, with eOriMonsterFullPack.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            if (GC.CheckShopPurchase(CALMENO.ShopID.eOriMonsterFullPack))
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            CALMENO.ValueKey eID = CALMENO.ValueKey.eOriMonsterFullPack;
            GC.BuyRebirthStore(eID, 1);
            CALMENO.RebirthStorePackData csvData = BData.GetRebirthStorePackData(eID);

            for (int i = 0; i < csvData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(csvData.listDetail[i]).nMax > GC.GetRebirthStoreTotalBuyCnt(csvData.listDetail[i]))
                {
                    GC.UnlockRebirthStoreItem(eID, csvData.listDetail[i]);
                }
            }

            GC.AddShopPurchase(CALMENO.ShopID.eOriMonsterFullPack);

            // 결제 완료 메시지
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", csvData.strName), true, false);
        }

        else if (String.Equals(strID, kIDOriginalRoomPackage, StringComparison.Ordinal))
        {
            // Same steps, with eOriRoomPack.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            if (GC.CheckShopPurchase(CALMENO.ShopID.eOriRoomPack))
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            CALMENO.ValueKey eID = CALMENO.ValueKey.eOriRoomPack;
            GC.BuyRebirthStore(eID, 1);
            CALMENO.RebirthStorePackData csvData = BData.GetRebirthStorePackData(eID);

            for (int i = 0; i < csvData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(csvData.listDetail[i]).nMax > GC.GetRebirthStoreTotalBuyCnt(csvData.listDetail[i]))
                {
                    GC.UnlockRebirthStoreItem(eID, csvData.listDetail[i]);
                }
            }

            GC.AddShopPurchase(CALMENO.ShopID.eOriRoomPack);

            // 결제 완료 메시지
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", csvData.strName), true, false);
        }

        else if (String.Equals(strID, kIDOriginalDungeonPackage, StringComparison.Ordinal))
        {
            // Same steps, with eOriDungeonPack.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            if (GC.CheckShopPurchase(CALMENO.ShopID.eOriDungeonPack))
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            CALMENO.ValueKey eID = CALMENO.ValueKey.eOriDungeonPack;
            GC.BuyRebirthStore(eID, 1);
            CALMENO.RebirthStorePackData csvData = BData.GetRebirthStorePackData(eID);

            for (int i = 0; i < csvData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(csvData.listDetail[i]).nMax > GC.GetRebirthStoreTotalBuyCnt(csvData.listDetail[i]))
                {
                    GC.UnlockRebirthStoreItem(eID, csvData.listDetail[i]);
                }
            }

            GC.AddShopPurchase(CALMENO.ShopID.eOriDungeonPack);

            // 결제 완료 메시지
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", csvData.strName), true, false);
        }

        else if (String.Equals(strID, kIDOriginalMawangRebecca, StringComparison.Ordinal))
        {
            // Same steps, with eOriRebecca, whose internal ID begins with "originalmawang".
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            if (GC.CheckShopPurchase(CALMENO.ShopID.eOriRebecca))
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            CALMENO.ValueKey eID = CALMENO.ValueKey.eOriRebecca;
            GC.BuyRebirthStore(eID, 1);
            CALMENO.RebirthStorePackData csvData = BData.GetRebirthStorePackData(eID);

            for (int i = 0; i < csvData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(csvData.listDetail[i]).nMax > GC.GetRebirthStoreTotalBuyCnt(csvData.listDetail[i]))
                {
                    GC.UnlockRebirthStoreItem(eID, csvData.listDetail[i]);
                }
            }

            GC.AddShopPurchase(CALMENO.ShopID.eOriRebecca);

            // 결제 완료 메시지
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", csvData.strName), true, false);

        }

        else if (String.Equals(strID, kIDOriginalMawangEmma, StringComparison.Ordinal))
        {
            // Same steps, with eOriEmma.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            if (GC.CheckShopPurchase(CALMENO.ShopID.eOriEmma))
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            CALMENO.ValueKey eID = CALMENO.ValueKey.eOriEmma;
            GC.BuyRebirthStore(eID, 1);
            CALMENO.RebirthStorePackData csvData = BData.GetRebirthStorePackData(eID);

            for (int i = 0; i < csvData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(csvData.listDetail[i]).nMax > GC.GetRebirthStoreTotalBuyCnt(csvData.listDetail[i]))
                {
                    GC.UnlockRebirthStoreItem(eID, csvData.listDetail[i]);
                }
            }

            GC.AddShopPurchase(CALMENO.ShopID.eOriEmma);

            // 결제 완료 메시지
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", csvData.strName), true, false);
        }

        else if (String.Equals(strID, kIDOriginalMawangTania, StringComparison.Ordinal))
        {
            // Same steps, with eOriTania.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            if (GC.CheckShopPurchase(CALMENO.ShopID.eOriTania))
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            CALMENO.ValueKey eID = CALMENO.ValueKey.eOriTania;
            GC.BuyRebirthStore(eID, 1);
            CALMENO.RebirthStorePackData csvData = BData.GetRebirthStorePackData(eID);

            for (int i = 0; i < csvData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(csvData.listDetail[i]).nMax > GC.GetRebirthStoreTotalBuyCnt(csvData.listDetail[i]))
                {
                    GC.UnlockRebirthStoreItem(eID, csvData.listDetail[i]);
                }
            }

            GC.AddShopPurchase(CALMENO.ShopID.eOriTania);

            // 결제 완료 메시지
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", csvData.strName), true, false);
        }

        else if (String.Equals(strID, kIDOriginalMawangFloria, StringComparison.Ordinal))
        {
            // Same steps, with eOriFloria.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            if (GC.CheckShopPurchase(CALMENO.ShopID.eOriFloria))
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            CALMENO.ValueKey eID = CALMENO.ValueKey.eOriFloria;
            GC.BuyRebirthStore(eID, 1);
            CALMENO.RebirthStorePackData csvData = BData.GetRebirthStorePackData(eID);

            for (int i = 0; i < csvData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(csvData.listDetail[i]).nMax > GC.GetRebirthStoreTotalBuyCnt(csvData.listDetail[i]))
                {
                    GC.UnlockRebirthStoreItem(eID, csvData.listDetail[i]);
                }
            }

            GC.AddShopPurchase(CALMENO.ShopID.eOriFloria);

            // 결제 완료 메시지
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", csvData.strName), true, false);
        }

        else if (String.Equals(strID, kIDOriginalMawangMeriel, StringComparison.Ordinal))
        {
            // Same steps, with eOriMeriel.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            if (GC.CheckShopPurchase(CALMENO.ShopID.eOriMeriel))
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            CALMENO.ValueKey eID = CALMENO.ValueKey.eOriMeriel;
            GC.BuyRebirthStore(eID, 1);
            CALMENO.RebirthStorePackData csvData = BData.GetRebirthStorePackData(eID);

            for (int i = 0; i < csvData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(csvData.listDetail[i]).nMax > GC.GetRebirthStoreTotalBuyCnt(csvData.listDetail[i]))
                {
                    GC.UnlockRebirthStoreItem(eID, csvData.listDetail[i]);
                }
            }

            GC.AddShopPurchase(CALMENO.ShopID.eOriMeriel);

            // 결제 완료 메시지
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", csvData.strName), true, false);
        }

        else if (String.Equals(strID, kIDOriginalInheritMonster, StringComparison.Ordinal))
        {
            // Same steps, with eOriInheritMonster. Note that the store-side ID
            // "dm_ori_inherit_monster" differs from the MonsterFull pack's
            // "dm_ori_inherit_monster_package".
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            if (GC.CheckShopPurchase(CALMENO.ShopID.eOriInheritMonster))
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            CALMENO.ValueKey eID = CALMENO.ValueKey.eOriInheritMonster;
            GC.BuyRebirthStore(eID, 1);
            CALMENO.RebirthStorePackData csvData = BData.GetRebirthStorePackData(eID);

            for (int i = 0; i < csvData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(csvData.listDetail[i]).nMax > GC.GetRebirthStoreTotalBuyCnt(csvData.listDetail[i]))
                {
                    GC.UnlockRebirthStoreItem(eID, csvData.listDetail[i]);
                }
            }

            GC.AddShopPurchase(CALMENO.ShopID.eOriInheritMonster);

            // 결제 완료 메시지
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", csvData.strName), true, false);

        }
        else
        {
            // An ID with no branch grants nothing, saves nothing and refreshes nothing, yet
            // ProcessPurchase still returns Complete for it.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", strID));
            return;
        }

        // Reached only after a branch has granted a pack, so each grant is written out right away.
        SaveManager.PlayerDataSave();
        // The popup is refreshed only when an instance exists. The flag is set before RefreshList
        // runs.
        if(PopupRebirthStore.single != null)
        {
            PopupRebirthStore.single.bPurchased = true;
            PopupRebirthStore.single.RefreshList();
        }
    }

    /// <summary>
    /// Nothing is granted or changed here. The log shows the store-specific ID, for example
    /// "dm_ori_mw_emma", rather than the internal ID used everywhere else.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }
}
