/*
 * Wraps the Google Play Games plugin in a singleton that persists across scenes and handles
 * sign-in and sign-out, the player's name and avatar, achievement and leaderboard reporting, and a
 * single cloud save slot. InitializeGPGS has to run first. It configures and activates the
 * platform and starts the first sign-in, and LoginCallBackGPGS then records the outcome in bLogin,
 * which most other calls check before doing anything. Cloud save and load each run as a chain of
 * asynchronous callbacks: the slot is opened, bytes are committed or read, and data passes to and
 * from SaveManager. A failure anywhere in those chains ends in OnCloudSaveFailed or
 * OnCloudLoadFailed, which show a message and update the cloud popup when it is open.
 */
using System;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.BasicApi;

public class GPGSMgr : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to wake. Later copies destroy themselves in Awake, so callers
	/// reach this service through this field.
	/// </summary>
	public static GPGSMgr single;
    /// <summary>
    /// The one saved-game name used by both CloudSave and CloudLoad, so a load reads back whatever
    /// the last save committed to this slot.
    /// </summary>
    string strCloud = "DungeonMakerCloud";

    /// <summary>
    /// Keeps exactly one instance alive across scene loads. A second object carrying this
    /// component, for example after reloading a scene that contains it, is destroyed before it can
    /// replace the static reference.
    /// </summary>
    void Awake()
    {
        if (single != null)
        {
            // The return that follows keeps the duplicate from overwriting single or marking
            // itself persistent.
            Destroy(gameObject);
            return;
        }
        single = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Holds the last result passed to LoginCallBackGPGS and is cleared by LogoutGPGS. Achievement
    /// checks and cloud operations are gated on this flag rather than on the platform's own
    /// authenticated state.
    /// </summary>
    public bool bLogin { get; set; }

    /// <summary>
    /// True once InitializeGPGS has run its setup. It does not mean sign-in succeeded, because it
    /// is set before the authentication callback arrives.
    /// </summary>
    public bool bInit { get; set; }

    /// <summary>
    /// Resets both flags, builds a client configuration with saved games enabled, then registers
    /// and activates the platform so Social calls route to it, and finally starts sign-in. The
    /// saved-game calls in OpenSavedGame depend on EnableSavedGames being set here.
    /// </summary>
    public void InitializeGPGS()
    {
        bLogin = false;
        bInit = false;

        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .EnableSavedGames()
            .Build();

        PlayGamesPlatform.InitializeInstance(config);

        PlayGamesPlatform.DebugLogEnabled = false;

        // Activate makes PlayGamesPlatform the Social.Active implementation, which LogoutGPGS
        // relies on when it casts Social.Active.
        PlayGamesPlatform.Activate();

        // Authentication finishes later through LoginCallBackGPGS. The bInit assignment below does
        // not wait for it.
        Social.localUser.Authenticate(LoginCallBackGPGS);

        bInit = true;
    }

    /// <summary>
    /// Retries sign-in only when the platform reports no authenticated user, so repeated calls
    /// while signed in start no new request. The result arrives in LoginCallBackGPGS, as with the
    /// first attempt.
    /// </summary>
    public void LoginGPGS()
    {  
        if (Social.localUser.authenticated == false)
        {
            Social.localUser.Authenticate(LoginCallBackGPGS);            
        }
    }

    public void LoginCallBackGPGS(bool result)
    {
        // Both outcomes are stored, so a failed retry clears a flag that was previously true.
        bLogin = result;
        if (result)
        {
            Debug.Log("Autheticate Complete!");
        }
        else
        {
            Debug.Log("Autheticate Failed.");
        }
    }

    /// <summary>
    /// Treats the player as signed in if either the platform says so or the last callback
    /// succeeded. ReportLeaderBoard uses this looser check, while achievements and cloud saves look
    /// only at bLogin.
    /// </summary>
    public bool isLogin
    {
        get
        {
            return (Social.localUser.authenticated || bLogin);
        }
    }

    /// <summary>
    /// Does nothing unless the platform reports an authenticated user. The cast assumes
    /// InitializeGPGS has already activated PlayGamesPlatform as Social.Active.
    /// </summary>
    public void LogoutGPGS()
    {
        if (Social.localUser.authenticated)
        {
            ((PlayGamesPlatform)Social.Active).SignOut();
            bLogin = false;
        }
    }
    
    /// <summary>
    /// Returns the signed-in user's avatar texture, or null when not authenticated, so callers must
    /// handle null.
    /// </summary>
    public Texture2D GetImageGPGS()
    {
        if (Social.localUser.authenticated)
            return Social.localUser.image;
        return null;
    }
    
    /// <summary>
    /// While signed in, returns the platform user name and caches it in PlayerPrefs under
    /// "UserName". When signed out, returns the name cached in an earlier session, or "You" if none
    /// was ever stored.
    /// </summary>
    public string GetNameGPGS()
    {
        if (Social.localUser.authenticated)
        {       
            PlayerPrefs.SetString("UserName", Social.localUser.userName);
            return Social.localUser.userName;
        }
        return PlayerPrefs.GetString("UserName", "You");
    }

    /// <summary>
    /// Opens the built-in achievements screen only when signed in; otherwise it only writes a log
    /// line. ShowLeaderboard below follows the same rule for the leaderboard screen.
    /// </summary>
    public void ShowAchievement()
    {
        if (PlayGamesPlatform.Instance.localUser.authenticated)
            PlayGamesPlatform.Instance.ShowAchievementsUI();
        else
            Debug.Log("Cannot show Achievements, not logged in");
    }

    public void ShowLeaderboard()
    {
	   	if (PlayGamesPlatform.Instance.localUser.authenticated)
	    {
	        PlayGamesPlatform.Instance.ShowLeaderboardUI();
	    }
	    else
	    {
	        Debug.Log ("Cannot show leaderboard: not authenticated");
	    }
    }

    /// <summary>
    /// Unlocks boss-battle achievements cumulatively from GC.nBossBattle. Each tier whose threshold
    /// is met is reported at 100 percent, so a value of 2 reports tiers 1 and 2, and a value of 5
    /// reports all three. Tiers that are already unlocked are reported again on every call, and the
    /// empty callbacks discard the result.
    /// </summary>
    public void CheckAchievement()
    {
        if (!bLogin) return;

        if (GC.nBossBattle >= 1)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_BOSS_BATTLE_1", 100, (bool success) => { });
        }

        if (GC.nBossBattle >= 2)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_BOSS_BATTLE_2", 100, (bool success) => { });
        }

        if (GC.nBossBattle >= 3)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_BOSS_BATTLE_3", 100, (bool success) => { });
        }
    }

    /// <summary>
    /// Maps a quest type to its achievements. The survival-day types are tiered by nClear: above 0
    /// unlocks tier 1, above 1 tier 2, and so on up to tier 4. So nClear 3 reports tiers 1 to 3,
    /// and nClear 0 or less reports nothing. Quest types without a case are ignored.
    /// </summary>
    public void CheckAchievement(CALMENO.QuestType eID, int nClear)
    {
        if (!bLogin) return;

        switch (eID)
        {
            // The same four-tier pattern repeats for each difficulty variant below; only the
            // achievement IDs change.
            case CALMENO.QuestType.eSurvivalDays:
                if (nClear > 0) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DAYS_1", 100, (bool success) => { }); }
                if (nClear > 1) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DAYS_2", 100, (bool success) => { }); }
                if (nClear > 2) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DAYS_3", 100, (bool success) => { }); }
                if (nClear > 3) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DAYS_4", 100, (bool success) => { }); }
                break;
            case CALMENO.QuestType.eSurvivalDaysDiff1:
                if (nClear > 0) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF1_1", 100, (bool success) => { }); }
                if (nClear > 1) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF1_2", 100, (bool success) => { }); }
                if (nClear > 2) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF1_3", 100, (bool success) => { }); }
                if (nClear > 3) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF1_4", 100, (bool success) => { }); }
                break;
            case CALMENO.QuestType.eSurvivalDaysDiff2:
                if (nClear > 0) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF2_1", 100, (bool success) => { }); }
                if (nClear > 1) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF2_2", 100, (bool success) => { }); }
                if (nClear > 2) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF2_3", 100, (bool success) => { }); }
                if (nClear > 3) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF2_4", 100, (bool success) => { }); }
                break;
            case CALMENO.QuestType.eSurvivalDaysDiff3:
                if (nClear > 0) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF3_1", 100, (bool success) => { }); }
                if (nClear > 1) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF3_2", 100, (bool success) => { }); }
                if (nClear > 2) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF3_3", 100, (bool success) => { }); }
                if (nClear > 3) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF3_4", 100, (bool success) => { }); }
                break;
            case CALMENO.QuestType.eSurvivalDaysDiff4:
                if (nClear > 0) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF4_1", 100, (bool success) => { }); }
                if (nClear > 1) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF4_2", 100, (bool success) => { }); }
                if (nClear > 2) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF4_3", 100, (bool success) => { }); }
                if (nClear > 3) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF4_4", 100, (bool success) => { }); }
                break;
            case CALMENO.QuestType.eSurvivalDaysDiff5:
                if (nClear > 0) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF5_1", 100, (bool success) => { }); }
                if (nClear > 1) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF5_2", 100, (bool success) => { }); }
                if (nClear > 2) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF5_3", 100, (bool success) => { }); }
                if (nClear > 3) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF5_4", 100, (bool success) => { }); }
                break;
            case CALMENO.QuestType.eSurvivalDaysDiff6:
                if (nClear > 0) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF6_1", 100, (bool success) => { }); }
                if (nClear > 1) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF6_2", 100, (bool success) => { }); }
                if (nClear > 2) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF6_3", 100, (bool success) => { }); }
                if (nClear > 3) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF6_4", 100, (bool success) => { }); }
                break;
            case CALMENO.QuestType.eSurvivalDaysDiff7:
                if (nClear > 0) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF7_1", 100, (bool success) => { }); }
                if (nClear > 1) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF7_2", 100, (bool success) => { }); }
                if (nClear > 2) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF7_3", 100, (bool success) => { }); }
                if (nClear > 3) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF7_4", 100, (bool success) => { }); }
                break;
            case CALMENO.QuestType.eSurvivalDaysDiff8:
                if (nClear > 0) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF8_1", 100, (bool success) => { }); }
                if (nClear > 1) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF8_2", 100, (bool success) => { }); }
                if (nClear > 2) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF8_3", 100, (bool success) => { }); }
                if (nClear > 3) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF8_4", 100, (bool success) => { }); }
                break;
            case CALMENO.QuestType.eSurvivalDaysDiff9:
                if (nClear > 0) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF9_1", 100, (bool success) => { }); }
                if (nClear > 1) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF9_2", 100, (bool success) => { }); }
                if (nClear > 2) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF9_3", 100, (bool success) => { }); }
                if (nClear > 3) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF9_4", 100, (bool success) => { }); }
                break;
            case CALMENO.QuestType.eSurvivalDaysDiff10:
                if (nClear > 0) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF10_1", 100, (bool success) => { }); }
                if (nClear > 1) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF10_2", 100, (bool success) => { }); }
                if (nClear > 2) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF10_3", 100, (bool success) => { }); }
                if (nClear > 3) { Social.ReportProgress("ACHIEVEMENT_ID_SURVIVAL_DIFF10_4", 100, (bool success) => { }); }
                break;
            // From here on, each case reports one achievement outright without consulting nClear,
            // so the caller decides when the quest counts as complete.
            case CALMENO.QuestType.eLilithRebirthLv:
                Social.ReportProgress("ACHIEVEMENT_ID_LILITH_REBIRTH", 100, (bool success) => { });
                break;
            case CALMENO.QuestType.eElizabethRebirthLv:
                Social.ReportProgress("ACHIEVEMENT_ID_ELIZABETH_REBIRTH", 100, (bool success) => { });
                break;
            case CALMENO.QuestType.eRebeccaRebirthLv:
                Social.ReportProgress("ACHIEVEMENT_ID_REBECCA_REBIRTH", 100, (bool success) => { });
                break;
            case CALMENO.QuestType.eEmmaRebirthLv:
                Social.ReportProgress("ACHIEVEMENT_ID_EMMA_REBIRTH", 100, (bool success) => { });
                break;
            case CALMENO.QuestType.eTaniaRebirthLv:
                Social.ReportProgress("ACHIEVEMENT_ID_TANIA_REBIRTH", 100, (bool success) => { });
                break;
            case CALMENO.QuestType.eFloriaRebirthLv:
                Social.ReportProgress("ACHIEVEMENT_ID_FLORIA_REBIRTH", 100, (bool success) => { });
                break;
            case CALMENO.QuestType.eMaryElleRebirthLv:
                Social.ReportProgress("ACHIEVEMENT_ID_MARYELLE_REBIRTH", 100, (bool success) => { });
                break;
            case CALMENO.QuestType.eNoCultureSurvival:
                Social.ReportProgress("ACHIEVEMENT_ID_NO_CULTURE_SURVIVAL", 100, (bool success) => { });
                break;
            case CALMENO.QuestType.eNoDearlerSurvival:
                Social.ReportProgress("ACHIEVEMENT_ID_NO_DEALER_SURVIVAL", 100, (bool success) => { });
                break;
            case CALMENO.QuestType.eSpecialModiRoomOneGame:
                Social.ReportProgress("ACHIEVEMENT_ID_SPECIAL_ROOM_ONE_GAME", 100, (bool success) => { });
                break;
            case CALMENO.QuestType.eSpecialModiMonsterOneGame:
                Social.ReportProgress("ACHIEVEMENT_ID_SPECIAL_MONSTER_ONE_GAME", 100, (bool success) => { });
                break;
            case CALMENO.QuestType.eNoSpecialModiRoomSurvival:
                Social.ReportProgress("ACHIEVEMENT_ID_NO_SPECIAL_ROOM_SURVIVAL", 100, (bool success) => { });
                break;
            case CALMENO.QuestType.eMonsterBatch:
                Social.ReportProgress("ACHIEVEMENT_ID_MONSTER_BATCH", 100, (bool success) => { });
                break;
            case CALMENO.QuestType.eBuildTrap:
                Social.ReportProgress("ACHIEVEMENT_ID_BUILD_TRAP", 100, (bool success) => { });
                break;
            case CALMENO.QuestType.eNoMWUpgradeSurvival:
                Social.ReportProgress("ACHIEVEMENT_ID_NO_MW_UPGRADE_SURVIVAL", 100, (bool success) => { });
                break;
            case CALMENO.QuestType.eNoBuildFunctionSurvival:
                Social.ReportProgress("ACHIEVEMENT_ID_NO_BUILD_FUNCTION_SURVIVAL", 100, (bool success) => { });
                break;
            case CALMENO.QuestType.eOneMonsterAccRage:
                Social.ReportProgress("ACHIEVEMENT_ID_ONE_MONSTER_ACC_RAGE", 100, (bool success) => { });
                break;
            case CALMENO.QuestType.eMWLv:
                Social.ReportProgress("ACHIEVEMENT_ID_MW_LV", 100, (bool success) => { });
                break;
        }
    }

    /// <summary>
    /// Unlocks the achievement tied to a MawangKey. Only eMWTest and eMWTest2 have one; other keys
    /// do nothing. The flag is logged before the login check, so the log line appears even when the
    /// method returns early.
    /// </summary>
    public void CheckAchievementMawang(CALMENO.MawangKey eID)
    {
        Debug.Log(bLogin);
        if (!bLogin) return;

        switch (eID)
        {
            case CALMENO.MawangKey.eMWTest:
                Social.ReportProgress("ACHIEVEMENT_ID_MAWANG_1", 100, (bool success) => { });
                break;
            case CALMENO.MawangKey.eMWTest2:
                Social.ReportProgress("ACHIEVEMENT_ID_MAWANG_2", 100, (bool success) => { });
                break;
        }
    }

    /// <summary>
    /// Posts nScore to the leaderboard for the given MawangKey and, when nDiff is positive, also to
    /// the shared difficulty board. Scores below 1 are dropped, so 0 and negatives never reach any
    /// board. A key without a case still posts to the difficulty board if nDiff is above 0. The
    /// value of nDiff is never sent; only whether it is positive matters.
    /// </summary>
    public void ReportLeaderBoard(CALMENO.MawangKey eID, int nDiff, long nScore)
    {
        if (!isLogin) return;

        if (nScore < 1) return;

        switch (eID)
        {
            case CALMENO.MawangKey.eMWTest:
                Social.ReportScore(nScore, "LEADERBOARD_ID_MAWANG_1", (bool obj) => { });
                break;
            case CALMENO.MawangKey.eMWTest2:
                Social.ReportScore(nScore, "LEADERBOARD_ID_MAWANG_2", (bool obj) => { });
                break;
            case CALMENO.MawangKey.eMWTest3:
                Social.ReportScore(nScore, "LEADERBOARD_ID_MAWANG_3", (bool obj) => { });
                break;
            case CALMENO.MawangKey.eMWTest4:
                Social.ReportScore(nScore, "LEADERBOARD_ID_MAWANG_4", (bool obj) => { });
                break;
            case CALMENO.MawangKey.eMWTest5:
                Social.ReportScore(nScore, "LEADERBOARD_ID_MAWANG_5", (bool obj) => { });
                break;
            case CALMENO.MawangKey.eMWTest6:
                Social.ReportScore(nScore, "LEADERBOARD_ID_MAWANG_6", (bool obj) => { });
                break;
            case CALMENO.MawangKey.eMWTest7:
                Social.ReportScore(nScore, "LEADERBOARD_ID_MAWANG_7", (bool obj) => { });
                break;
        }

        if (nDiff > 0)
            Social.ReportScore(nScore, "LEADERBOARD_ID_DIFFICULTY", (bool obj) => { });
    }

    /// <summary>
    /// Shared end point for every failed save step. It shows the message keyed "UI0280" and, if a
    /// popup instance exists, moves it into its save-failed state. The null check covers the popup
    /// not being open, and the message is shown either way.
    /// </summary>
    public void OnCloudSaveFailed()
    {
        UIMgr.SetMsg(BData.GetStrings("UI0280"), true, false, string.Empty);
        if (PopupCloudData.obj != null)
        {
            PopupCloudData.obj.SetState(PopupCloudData.State.eCloudSaveFailed);
        }
    }

    /// <summary>
    /// Load counterpart of OnCloudSaveFailed: shows the message keyed "UI0281" and moves an open
    /// popup into its load-failed state.
    /// </summary>
    public void OnCloudLoadFailed()
    {
        UIMgr.SetMsg(BData.GetStrings("UI0281"), true, false, string.Empty);
        if (PopupCloudData.obj != null)
        {
            PopupCloudData.obj.SetState(PopupCloudData.State.eCloudLoadFailed);
        }
    }

    /// <summary>
    /// Starts the save chain, which runs OpenSavedGame, then OnSavedGameOpened, then SaveGame, then
    /// OnSavedGameWritten once the commit finishes.
    /// </summary>
    public void CloudSave()
    {
        OpenSavedGame(strCloud, true);
    }

    /// <summary>
    /// Starts the load chain, which runs OpenSavedGame, then OnSavedLoadOpened, then LoadGameData,
    /// then OnSavedGameDataRead.
    /// </summary>
    public void CloudLoad()
    {
        OpenSavedGame(strCloud, false);
    }

    /// <summary>
    /// Opens the named slot and picks the callback from bSave. When the cloud holds conflicting
    /// versions, the plugin keeps the one with the longest recorded playtime. If bLogin is false
    /// the method returns silently: no failure message is shown and the popup state does not
    /// change.
    /// </summary>
    void OpenSavedGame(string filename, bool bSave)
    {
        if (!bLogin) return;

        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        if (bSave)
            savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpened);
        else
            savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, OnSavedLoadOpened);
    }

    /// <summary>
    /// Runs when the slot has opened for saving. On success it takes fresh bytes from SaveManager
    /// and commits them through SaveGame. Any other status is reported as a save failure.
    /// </summary>
    public void OnSavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        Debug.Log(status.ToString());
        if (status == SavedGameRequestStatus.Success)
        {
            // The played-time value is the current UTC tick count wrapped in a TimeSpan, so a
            // later commit normally carries a larger value, which is the quantity
            // UseLongestPlaytime compares when versions conflict.
            SaveGame(game, SaveManager.GetSaveData(), new TimeSpan(DateTime.UtcNow.Ticks));
        }
        else
        {
            OnCloudSaveFailed();
        }
    }

    /// <summary>
    /// Runs when the slot has opened for loading. On success it requests the stored bytes; any
    /// other status is reported as a load failure.
    /// </summary>
    public void OnSavedLoadOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            LoadGameData(game);
        }
        else
        {
            OnCloudLoadFailed();
        }
    }

    /// <summary>
    /// Requests the opened slot's contents; the bytes arrive in OnSavedGameDataRead.
    /// </summary>
    void LoadGameData(ISavedGameMetadata game)
    {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.ReadBinaryData(game, OnSavedGameDataRead);
    }

    /// <summary>
    /// Passes the bytes to SaveManager.GetLoadData only on success, and SaveManager decides how
    /// they are applied. Unlike the save chain, a successful load shows no message here and leaves
    /// the popup state unchanged.
    /// </summary>
    public void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] data)
    {
        if( status == SavedGameRequestStatus.Success)
        {           
            SaveManager.GetLoadData(data);            
        }
        else
        {
            OnCloudLoadFailed();
        }
    }

    /// <summary>
    /// Treats both null and empty data as save failures, so an empty buffer never overwrites the
    /// slot. Otherwise it builds a metadata update holding the played time and a description
    /// stamped with local time, then commits the bytes and metadata together.
    /// </summary>
    void SaveGame(ISavedGameMetadata game, byte[] savedData, TimeSpan totalPlaytime)
    {
        if (savedData == null)
        {
            OnCloudSaveFailed();
            return;
        }

        Debug.Log("Try Save Game - Check SavedData");
        if ( savedData.Length == 0 )
        {
            OnCloudSaveFailed();
            return;
        }

        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder()
            .WithUpdatedPlayedTime(totalPlaytime)
            .WithUpdatedDescription("Saved game at " + DateTime.Now);

        SavedGameMetadataUpdate updatedMetadata = builder.Build();
 
        savedGameClient.CommitUpdate(game, updatedMetadata, savedData, OnSavedGameWritten);        
    }

    /// <summary>
    /// Final step of the save chain. The success message and the popup's return to ePrepare happen
    /// only when the popup is open, so a successful save with no popup is silent. Any failure
    /// status goes through OnCloudSaveFailed.
    /// </summary>
    public void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            if (PopupCloudData.obj != null)
            {
                UIMgr.SetMsg(BData.GetStrings("UI0277"), true, false, string.Empty);
                PopupCloudData.obj.SetState(PopupCloudData.State.ePrepare);
            }
        }
        else
        {
            OnCloudSaveFailed();
        }
    }

    
}
