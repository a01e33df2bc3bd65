/// <summary>
/// Keeps the game's persistent player data in an encrypted preferences store: a ten-entry local
/// leaderboard, a personal best and a separate best-run breakdown, gems, shop unlock, purchase,
/// equip and powerup-use flags, avatar colors, accessories, audio, tutorial and login settings.
/// Every read and write goes through the private LoadInt, LoadFloat, LoadBool and LoadString
/// helpers and their Save counterparts, or the public SaveString, all of which put m_deviceID in
/// front of the key, so the constructor must set that id and the crypto key before anything is
/// loaded. Construction loads the leaderboard and the gem count into memory and then counts a boot.
/// Leaderboard entries and gems are cached in fields; every other value is read from storage on
/// each call. Each single write is flushed to storage at once.
/// </summary>
public class StatManager
{
    /// <summary>
    /// One leaderboard row: a name, a score and a count for each pickup type, loaded from and saved
    /// to slot-indexed keys.
    /// </summary>
    public class LocalLeaderboardPlayer
    {
        public string m_name;
        public int m_score;
        public int m_revives;
        public int m_fans;
        public int m_springs;
        public int m_trampolines;
        public int m_cannons;
        public int m_rockets;
        public int m_jetpacks;
        public int m_shields;
        public int m_magnets;
    }
    
    public class PriceComparer : System.Collections.Generic.IComparer<DataHolder_Shop.ShopData>
    {
        /// <summary>
        /// Orders shop items by ascending m_price, with null items placed first; items with equal
        /// prices compare as 0. Example: prices 300, 100, 200 sort to 100, 200, 300.
        /// </summary>
        public int Compare(DataHolder_Shop.ShopData x, DataHolder_Shop.ShopData y)
        {
            if(x == null)
            {
                if(y == null)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if(y == null)
                {
                    return 1;
                }
                else
                {
                    int xPrice = x.m_price;
                    int yPrice = y.m_price;

                    int retval = xPrice.CompareTo(yPrice);

                    if(retval != 0)
                    {
                        return retval;
                    }
                    else
                    {
                        return xPrice.CompareTo(yPrice);
                    }
                }
            }
        }
    }
    
    public class LeaderboardScoreComparer : System.Collections.Generic.IComparer<StatManager.LocalLeaderboardPlayer>
    {
        /// <summary>
        /// Orders rows by descending m_score because y is compared against x; null rows go last.
        /// Example: x = 5000, y = 3000 gives 3000.CompareTo(5000), a negative value, so x comes
        /// first. Equal scores return 0.
        /// </summary>
        public int Compare(StatManager.LocalLeaderboardPlayer x, StatManager.LocalLeaderboardPlayer y)
        {
            if(y == null)
            {
                if(x == null)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if(x == null)
                {
                    return 1;
                }
                else
                {

                    int retval = y.m_score.CompareTo(x.m_score);

                    if(retval != 0)
                    {
                        return retval;
                    }
                    else
                    {
                        return y.m_score.CompareTo(x.m_score);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The default value is UNASSIGNED, the first member, and m_localStateManager holds it until
    /// SetState is called.
    /// </summary>
    public enum ELocalStateManager
    {
        UNASSIGNED,
        MENU,
        TRANS_TO_MENU,
        TRANS_TO_GAMEPLAY,
        GAMEPLAY,
        PAUSED,
        RESULTS
    }

    /// <summary>
    /// The member name is part of each color storage key built by GetColorName, so renaming a
    /// member makes colors already stored under the old name unreachable.
    /// </summary>
    public enum EColors
    {
        MAIN,
        SECONDARY,
        PATTERN,
        EYE,
        ACCESSORY_MAIN,
        ACCESSORY_SECONDARY
    }
    
    /// <summary>
    /// These fill the default leaderboard slots 0 to 9 in LoadLocalScores, which indexes this array
    /// by slot number, so it needs at least ten entries.
    /// </summary>
    private string[] m_randomNames = new string[]{"Joey Jennifer", "Joey Josh", "Joey Joy", "Joey Jeff",
        "Kangaroo Karen", "Kangaroo Kevin", "Kangaroo Kathleen", "Kangaroo Kris", "Marsupial Mama", "King of Kangaroos"};
    
    /// <summary>
    /// IsSafeName rejects any name that contains one of these entries anywhere as a substring,
    /// ignoring case.
    /// </summary>
    private string[] m_nameFilter = new string[]{"address","alcohol","anal","fensario","asshole","beer","bitch","blowjob","boner","bong","clit","cocaine","cock","condom","cum","dick","dildo","drug","ejaculate","erect","faggot","fellatio","fuck","hump","jackoff","marijuana","masturbate","nationalgeographic","nigger", "oral", "orgasm", "penis", "phonenumber", "porn", "pussy", "rape", "raping","rapist", "sex", "shit", "stripclub", "stripper", "vagina", "virgin", "whore", "douchebag", "cunt", "piss", "cocksuckertit", "tit"};

    /// <summary>
    /// These strings are storage key fragments, not field names. Changing one makes the data stored
    /// under the old key read back as its default.
    /// </summary>
    private string m_sGems = "m_sGems";
    private string m_sScore = "m_sScore";
    private string m_sTheme = "m_sTheme";
    private string m_sTutorialComplete = "m_sTutorialComplete";
    private string m_sShopEquipped = "m_sShopEquipped";
    private string m_sEye = "m_sEye";
    private string m_sPattern = "m_sPattern";
    private string m_sColor = "m_sColor";
    private string m_sPlayerName = "m_sPlayerName";
    private string m_sPowerupUses = "m_sPowerupUses";
    private string m_sShopUnlocked = "m_sShopUnlocked";
    private string m_sShopPurchased = "m_sShopPurchased";
    private string m_sAudioSfx = "m_sAudioSfx";
    private string m_sAudioMusic = "m_sAudioMusic";

    /// <summary>
    /// The key text differs from the field name here; the string value is the key that is actually
    /// stored.
    /// </summary>
    private string m_sJetpacks = "m_sJetpack";
    private string m_sMagnets = "m_sMagnet";
    private string m_sShields = "m_sShield";
    private string m_sRevives = "m_sRevives";
    private string m_sFans = "m_sFans";
    private string m_sSprings = "m_sSprings";
    private string m_sTrampolines = "m_sTrampolines";
    private string m_sCannons = "m_sCannons";
    private string m_sRockets = "m_sRockets";

    private string m_sFensaRioLoginName = "m_sFensaRioLoginName";
    private string m_sFensaRioLoginPassword = "m_sFensaRioLoginPassword";

    private string m_sPlaySessions = "m_sPlaySessions";

    private string m_sBootups = "m_sBootups";

    private string m_sJoeyUnlocked = "m_sJoeyUnlocked";
    private string m_sJoeyTransfered = "m_sJoeyTransfered";
    private string m_sLoginPrompted = "m_sLoginPrompted";
    private string m_sLastScoreSaved = "m_sLastScoreSaved";

    /// <summary>
    /// Public and writable, so other code can change this value at runtime.
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt JoeyCost = 5000;
    

    /// <summary>
    /// Holds ten rows after loading. ExternalSetScore adds one row and removes one, so the count
    /// stays the same.
    /// </summary>
    private System.Collections.Generic.List<LocalLeaderboardPlayer> m_localLeaderboardPlayers = new System.Collections.Generic.List<LocalLeaderboardPlayer>();
    
    private readonly CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_joeyHeightRequired = 1000;
    
    /// <summary>
    /// Handed to the encrypted store in the constructor before the first read.
    /// </summary>
    private readonly string SECRET_KEY = "CRYPTO_KEY_PLACEHOLDER";

    /// <summary>
    /// Only stored here by SetState and read back through LocalStateManager; nothing in this class
    /// acts on it.
    /// </summary>
    private ELocalStateManager m_localStateManager;

    public string Scene;

    public StatManager()
    {
        // Must be set before Load, because every storage key begins with this id.
        m_deviceID = UnityEngine.SystemInfo.deviceUniqueIdentifier;
        // Both store settings go in before Load and Bootup, so every read and write uses this key
        // and device lock.
        CodeStage.AntiCheat.PlayerPrefsObscured.SetNewCryptoKey(SECRET_KEY);
        CodeStage.AntiCheat.PlayerPrefsObscured.lockToDevice = true;
        Load();
	    // Counts one more boot each time this object is constructed.
	    Bootup();
    }

    /// <summary>
    /// Lowercases the name and returns false as soon as any filter word is a substring. A null name
    /// throws at ToLower. Example: "Beerbear" contains "beer" and is rejected.
    /// </summary>
    public bool IsSafeName(string InName)
    {
        string inNameLower = InName.ToLower();

        for (int nameFilterCounter = 0; nameFilterCounter < m_nameFilter.Length; nameFilterCounter++)
        {
            string nameFilterLower = m_nameFilter[nameFilterCounter].ToLower();

            if (inNameLower.Contains(nameFilterLower))
            {
                return false;
            }
        }
        return true;
    }

    public System.Collections.Generic.List<LocalLeaderboardPlayer> LocalLeaderboardPlayers
    {
        get
        {
            return m_localLeaderboardPlayers;
        }
    }

    /// <summary>
    /// Sorts a new list that holds the same item references, so the caller's list keeps its order.
    /// List.Sort is not stable, so items with equal prices can end up in either order.
    /// </summary>
    public System.Collections.Generic.List<DataHolder_Shop.ShopData> ComparePrices(System.Collections.Generic.List<DataHolder_Shop.ShopData> InDatas)
    {
        System.Collections.Generic.List<DataHolder_Shop.ShopData> returnData = new System.Collections.Generic.List<DataHolder_Shop.ShopData>();

        for (int dataCounter = 0; dataCounter < InDatas.Count; dataCounter++)
        {
            returnData.Add(InDatas[dataCounter]);
        }

        StatManager.PriceComparer priceComparer = new StatManager.PriceComparer();
        returnData.Sort(priceComparer);
        return returnData;
    }

    public ELocalStateManager LocalStateManager
    {
        get
        {
            return m_localStateManager;
        }
    }

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt JoeyHeightRequired
    {
        get
        {
            return m_joeyHeightRequired;
        }
    }

    private bool m_trackingAnalytics = false;

    public bool TrackingAnalytics
    {
        get
        {
            return m_trackingAnalytics;
        }
    }

    public void SetTrackingAnalytics()
    {
        m_trackingAnalytics = true;
    }

    /// <summary>
    /// Loads only the leaderboard and gems into memory; every other value is read from storage when
    /// asked for.
    /// </summary>
    private void Load()
    {
        LoadLocalScores();
        LoadGems();
        
    }

    public void ExternalDelete()
    {
        // This clears the store, but the cached leaderboard rows and m_gems keep their in-memory
        // values until they are loaded again.
        CodeStage.AntiCheat.PlayerPrefsObscured.DeleteAll();
        UnityEngine.Debug.LogError("DeleteAll");
    }

    public void SaveAll()
    {
        CodeStage.AntiCheat.PlayerPrefsObscured.Save();
        UnityEngine.Debug.Log("Saving All");
    }

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GetPlaySessions()
    {
        return LoadInt(m_sPlaySessions, 0);
    }

    /// <summary>
    /// Reads, adds one and writes back; the count starts from 0 when nothing has been stored.
    /// </summary>
    public void NewPlaySession()
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredInt currSessions = GetPlaySessions();
        currSessions++;
        SaveInt(m_sPlaySessions, currSessions);
    }

    /// <summary>
    /// Stores a full run breakdown only when the new score is strictly higher than the stored
    /// InScore. A tie does not overwrite it: stored 3000 and new 3000 leaves the old breakdown in
    /// place. This best is kept apart from the m_sScore best that ExternalSetScore updates.
    /// </summary>
    public void SaveHighestScores(int InScore, int InRevives, int InFans, int InSprings, int InTrampolines, int InCannons, int InRockets,
        int InJetpacks, int InShields, int InMagnets)
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredInt currentScore = GetHighestScore();

        if(InScore > currentScore)
        {
            SaveInt(m_sLastScoreSaved + "InScore", InScore);
            SaveInt(m_sLastScoreSaved + "InRevives", InRevives);
            SaveInt(m_sLastScoreSaved + "InFans", InFans);
            SaveInt(m_sLastScoreSaved + "InSprings", InSprings);
            SaveInt(m_sLastScoreSaved + "InTrampolines", InTrampolines);
            SaveInt(m_sLastScoreSaved + "InCannons", InCannons);
            SaveInt(m_sLastScoreSaved + "InRockets", InRockets);
            SaveInt(m_sLastScoreSaved + "InJetpacks", InJetpacks);
            SaveInt(m_sLastScoreSaved + "InShields", InShields);
            SaveInt(m_sLastScoreSaved + "InMagnets", InMagnets);
            UnityEngine.Debug.Log("Saved local high score");
            
        }
    }

    /// <summary>
    /// Zeroing InScore means the next call to SaveHighestScores with any positive score will store
    /// its breakdown.
    /// </summary>
    public void ResetHighestScore()
    {
        SaveInt(m_sLastScoreSaved + "InScore", 0);
        SaveInt(m_sLastScoreSaved + "InRevives", 0);
        SaveInt(m_sLastScoreSaved + "InFans", 0);
        SaveInt(m_sLastScoreSaved + "InSprings", 0);
        SaveInt(m_sLastScoreSaved + "InTrampolines", 0);
        SaveInt(m_sLastScoreSaved + "InCannons", 0);
        SaveInt(m_sLastScoreSaved + "InRockets", 0);
        SaveInt(m_sLastScoreSaved + "InJetpacks", 0);
        SaveInt(m_sLastScoreSaved + "InShields", 0);
        SaveInt(m_sLastScoreSaved + "InMagnets", 0);
        UnityEngine.Debug.Log("Reset store local high score");
    }

    /// <summary>
    /// Each getter below reads one field of the breakdown written by SaveHighestScores and returns
    /// 0 when nothing has been stored.
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GetHighestScore()
    {
        return LoadInt(m_sLastScoreSaved + "InScore", 0);
    }

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GetHighestRevives()
    {
        return LoadInt(m_sLastScoreSaved + "InRevives", 0);
    }

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GetHighestFans()
    {
        return LoadInt(m_sLastScoreSaved + "InFans", 0);
    }    	
        	
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GetHighestSprings()
    {
        return LoadInt(m_sLastScoreSaved + "InSprings", 0);
    }

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GetHighestTrampolines()
    {
        return LoadInt(m_sLastScoreSaved + "InTrampolines", 0);
    }

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GetHighestCannons()
    {
        return LoadInt(m_sLastScoreSaved + "InCannons", 0);
    }    	
    
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GetHighestRockets()
    {
        return LoadInt(m_sLastScoreSaved + "InRockets", 0);
    }

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GetHighestJetpacks()
    {
        return LoadInt(m_sLastScoreSaved + "InJetpacks", 0);
    }

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GetHighestShields()
    {
        return LoadInt(m_sLastScoreSaved + "InShields", 0);
    }    	
        	
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GetHighestMagnets()
    {
        return LoadInt(m_sLastScoreSaved + "InMagnets", 0);
    }

    public void SetState(ELocalStateManager InState)
    {
        m_localStateManager = InState;
    }		

    /// <summary>
    /// Both values go into the same encrypted store as the other settings, each under its own
    /// device-prefixed key.
    /// </summary>
    public void SaveFensaRioLogin(string InUserName, string InPassword)
    {
        SaveString(m_sFensaRioLoginName, InUserName);
        SaveString(m_sFensaRioLoginPassword, InPassword);
    }

    public string GetFensaRioLoginName()
    {
        return LoadString(m_sFensaRioLoginName, string.Empty);
    }

    public string GetFensaRioLoginPassword()
    {
        return LoadString(m_sFensaRioLoginPassword, string.Empty);
    }

    /// <summary>
    /// Both volume getters return 1 when no value has been stored.
    /// </summary>
    public float GetAudioMusic()
    {
        return LoadFloat(m_sAudioMusic, 1f);
    }

    public float GetAudioSfx()
    {
        return LoadFloat(m_sAudioSfx, 1f);
    }

    public void SetTutorial(bool InBool)
    {
        SaveBool(m_sTutorialComplete, InBool);
    }

    public bool GetTutorial()
    {
        return LoadBool(m_sTutorialComplete, false);
    }

    public void SetAudioSfx(float InVolume)
    {
        SaveFloat(m_sAudioSfx, InVolume);
    }

    public void SetAudioMusic(float InVolume)
    {
        SaveFloat(m_sAudioMusic, InVolume);
    }

    public bool GetLoginPrompted()
    {
        return LoadBool(m_sLoginPrompted, false);
    }

    public void SetLoginPrompted()
    {
        SaveBool(m_sLoginPrompted, true);
    }

    public bool GetJoeyUnlocked()
    {
        return LoadBool(m_sJoeyUnlocked, false);
    }

    public void SetJoeyUnlocked()
    {
        SaveBool(m_sJoeyUnlocked, true);
    }

    public bool GetJoeyTransfered()
    {
        return LoadBool(m_sJoeyTransfered, false);
    }

    public void SetJoeyTransfered(bool InTransferred)
    {
        SaveBool(m_sJoeyTransfered, InTransferred);
    }

    /// <summary>
    /// The key begins with the connected user's id, so this flag is kept per user and apart from
    /// the one read by GetJoeyTransfered.
    /// </summary>
    public bool GetJoeyTransferedUser()
    {
        return LoadBool(FENSANORMonoSingleton<MobileConnect>.instance.userId.ToString() + m_sJoeyTransfered, false);
    }

    public void SetJoeyTransferedUser(bool InTransferred)
    {
        SaveBool(FENSANORMonoSingleton<MobileConnect>.instance.userId.ToString() + m_sJoeyTransfered, InTransferred);
    }

    public string GetName()
    {
        return LoadString(m_sPlayerName, string.Empty);
    }

    public void SetName(string InName)
    {
        SaveString(m_sPlayerName, InName);
    }

    /// <summary>
    /// This is the single personal best that ExternalSetScore raises; the leaderboard slots are
    /// stored separately under m_sScore followed by the slot index.
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GetScore()
    {
        return LoadInt(m_sScore, 0);
    }

    /// <summary>
    /// Refreshes the m_gems cache from storage; GetGems returns only the cache.
    /// </summary>
    public void LoadGems()
    {
        m_gems = LoadInt(m_sGems, 0);
    }
    
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GetGems()
    {
        return m_gems;
    }

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GetTheme()
    {
        return LoadInt(m_sTheme, 0);
    }

    public void SetTheme(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt InTheme)
    {
        SaveInt(m_sTheme, InTheme);
    }
    
    /// <summary>
    /// Runs once from the constructor, after Load, so each construction adds one to the stored
    /// count.
    /// </summary>
    void Bootup()
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredInt bootups = LoadInt(m_sBootups, 0);
        bootups++;        
        SaveInt(m_sBootups, bootups);
    }

    /// <summary>
    /// Marks as unlocked every enabled shop item whose m_heightToUnlock is -1 and which is not
    /// unlocked yet. The check goes through Core.StatManager rather than this instance, so both
    /// must share the same store.
    /// </summary>
    public void UnlockItems()
    {
        for (int i = 0; i < Core.GameManager.ObjectManager.DataHolderShop.m_shopData.Count; i++)
        {
            DataHolder_Shop.ShopData currData = Core.GameManager.ObjectManager.DataHolderShop.m_shopData[i];

            bool unlocked = Core.StatManager.ExternalGetShopDataIsUnlocked(currData);

            if (currData.m_enabled && currData.m_heightToUnlock == -1)
            {
                if (!unlocked)
                {
                    SetShopDataIsUnlocked(currData);
                }
            }
        }
    }
    
    /// <summary>
    /// The attach point's name is the key, so each point holds one accessory name and a new save
    /// replaces the old one.
    /// </summary>
    public void ExternalSaveAccessoryAttached(string InAccessoryName, AnimalAccessoryAttachPoint InAttachPoint)
    {
        SaveString(InAttachPoint.ToString(), InAccessoryName);
    }

    /// <summary>
    /// Returns "-1" when no accessory has been saved for this attach point.
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredString ExternalGetAccessoryAttached(AnimalAccessoryAttachPoint InAnimalAccessoryAttachPoint)
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredString nameOfAccessory = LoadString(InAnimalAccessoryAttachPoint.ToString(), "-1");
        return nameOfAccessory;
    }

    public void SetShopDataIsUnlocked(DataHolder_Shop.ShopData InShopData)
    {
        SaveBool(m_sShopUnlocked + InShopData.m_id.ToString(), true);
    }

    public bool ExternalGetShopDataIsUnlocked(DataHolder_Shop.ShopData InShopData)
    {
        bool returnValue = LoadBool(m_sShopUnlocked + InShopData.m_id.ToString(), false);
        return returnValue;
    }
    
    public void SetShopDataIsPurchased(DataHolder_Shop.ShopData InShopData, bool InPurchased)
    {
        SaveBool(m_sShopPurchased + InShopData.m_id.ToString(), InPurchased);
    }
    
    /// <summary>
    /// This getter can write: for a powerup with 0 uses it first stores purchased = false. When
    /// nothing has been stored the result falls back to m_free. Example: a free powerup that has
    /// never been saved reads as purchased until its uses are 0.
    /// </summary>
    public bool ExternalGetShopDataIsPurchased(DataHolder_Shop.ShopData InShopData)
    {
        int uses = -1;

        if (InShopData.m_type == DataHolder_Shop.EType.POWERUP)
        {
            uses = GetPowerupUses(InShopData);
            if (uses == 0)
            {
                SetShopDataIsPurchased(InShopData, false);
            }
        }

        bool returnValue = LoadBool(m_sShopPurchased + InShopData.m_id.ToString(), InShopData.m_free);
        return returnValue;
    }

    public void ExternalSaveShopDataIsEquipped(DataHolder_Shop.ShopData InShopData, bool IsEquipped)
    {
        SaveBool(m_sShopEquipped + InShopData.m_id.ToString(), IsEquipped);
    }


    /// <summary>
    /// A null item returns false instead of building a key.
    /// </summary>
    public bool ExternalGetShopDataIsEquipped(DataHolder_Shop.ShopData InShopData)
    {
        bool returnValue = false;

        if(InShopData != null)
        {
            returnValue = LoadBool(m_sShopEquipped + InShopData.m_id.ToString(), false);
        }

        return returnValue;
    }

    /// <summary>
    /// Builds the ten rows from slot keys. Missing slots get the default name and a score of 1000 +
    /// slot × 1000, so 1000 up to 10000, and random fan, spring and trampoline counts. The random
    /// defaults are not written here, so they can change on each load until the slots are saved.
    /// The rows are sorted by descending score after loading.
    /// </summary>
    private void LoadLocalScores()
    {
        for (int counter = 0; counter < 10; counter++)
        {
            LocalLeaderboardPlayer currLocalLeaderboardPlayer = new LocalLeaderboardPlayer();

            string localName = LoadString(m_sPlayerName + counter.ToString(), m_randomNames[counter]);
            currLocalLeaderboardPlayer.m_name = localName;

            int forceScore = 1000 + (counter * 1000);
            currLocalLeaderboardPlayer.m_score = LoadInt(m_sScore + counter.ToString(), forceScore);
            currLocalLeaderboardPlayer.m_revives = LoadInt(m_sRevives + counter.ToString(), 0);

            // The random value is used only as the default and is ignored when the slot already
            // has a stored value.
            int randInt = SharedData.Randomize(0, 3);
            currLocalLeaderboardPlayer.m_fans = LoadInt(m_sFans + counter.ToString(), randInt);

            randInt = SharedData.Randomize(0, 3);
            currLocalLeaderboardPlayer.m_springs = LoadInt(m_sSprings + counter.ToString(), randInt);

            randInt = SharedData.Randomize(0, 3);
            currLocalLeaderboardPlayer.m_trampolines = LoadInt(m_sTrampolines + counter.ToString(), randInt);
            currLocalLeaderboardPlayer.m_cannons = LoadInt(m_sCannons + counter.ToString(), 0);
            currLocalLeaderboardPlayer.m_rockets = LoadInt(m_sRockets + counter.ToString(), 0);
            currLocalLeaderboardPlayer.m_jetpacks = LoadInt(m_sJetpacks + counter.ToString(), 0);
            currLocalLeaderboardPlayer.m_magnets = LoadInt(m_sMagnets + counter.ToString(), 0);
            currLocalLeaderboardPlayer.m_shields = LoadInt(m_sShields + counter.ToString(), 0);

            m_localLeaderboardPlayers.Add(currLocalLeaderboardPlayer);
        }

        StatManager.LeaderboardScoreComparer leaderBoardComparer = new StatManager.LeaderboardScoreComparer();
        m_localLeaderboardPlayers.Sort(leaderBoardComparer);       
    }

    /// <summary>
    /// Returns the first shop item of this powerup type that is equipped, purchased and has more
    /// than 0 uses, or null when there is none. The purchased check can write to storage.
    /// </summary>
    public DataHolder_Shop.ShopData GetShopData(DataHolder_Shop.EPowerupType InPowerupType)
    {
        DataHolder_Shop.ShopData returnedShopData = null;

        for (int shopCounter = 0; shopCounter < Core.GameManager.ObjectManager.DataHolderShop.m_shopData.Count; shopCounter++)
        {
            DataHolder_Shop.ShopData currPowerupShopData = Core.GameManager.ObjectManager.DataHolderShop.m_shopData[shopCounter];
            if (currPowerupShopData.m_powerupType == InPowerupType)
            {
                bool isEquipped = ExternalGetShopDataIsEquipped(currPowerupShopData);
                bool isPurchased = ExternalGetShopDataIsPurchased(currPowerupShopData);
                int uses = GetPowerupUses(currPowerupShopData);

                if (isEquipped && isPurchased && uses > 0)
                {
                    returnedShopData = currPowerupShopData;
                    break;
                }
            }
        }
        return returnedShopData;
    }

    /// <summary>
    /// Returns the first shop item whose accessory defID matches, or null.
    /// </summary>
    public DataHolder_Shop.ShopData GetShopData(AnimalAccessoryDef InAnimalAccessoryDef)
    {
        DataHolder_Shop.ShopData returnedShopData = null;
        for (int shopCounter = 0; shopCounter < Core.GameManager.ObjectManager.DataHolderShop.m_shopData.Count; shopCounter++)
        {
            DataHolder_Shop.ShopData currAccessoryShopData = Core.GameManager.ObjectManager.DataHolderShop.m_shopData[shopCounter];
            if(currAccessoryShopData.m_animalAccessoryDef.defID == InAnimalAccessoryDef.defID)
            {
                returnedShopData = currAccessoryShopData;
                break;
            }
        }
        return returnedShopData;
    }

    /// <summary>
    /// Adds one use on each call, starting from 0 when nothing is stored.
    /// </summary>
    public void SetPowerupUses(DataHolder_Shop.ShopData InShopData)
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredInt uses = LoadInt(m_sPowerupUses + InShopData.m_id.ToString(), 0);
        uses++;
        SaveInt(m_sPowerupUses + InShopData.m_id.ToString(), uses);
    }

    /// <summary>
    /// Lowers uses by one but not below 0. When the count reaches 0 it clears both the purchased
    /// and equipped flags. Example: 1 use becomes 0, so both flags are set to false and 0 is
    /// stored; a call at 0 stores 0 and clears them again.
    /// </summary>
    public void UsePowerupUses(DataHolder_Shop.ShopData InShopData)
    {
        int uses = LoadInt(m_sPowerupUses + InShopData.m_id.ToString(), 0);

        if(uses > 0)
        {
            uses--;
        }

        if (uses <= 0)
        {
            SaveBool(m_sShopPurchased + InShopData.m_id.ToString(), false);
            SaveBool(m_sShopEquipped + InShopData.m_id.ToString(), false);
        }

        SaveInt(m_sPowerupUses + InShopData.m_id.ToString(), uses);        
    }

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GetPowerupUses(DataHolder_Shop.ShopData InShopData)
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredInt uses = LoadInt(m_sPowerupUses + InShopData.m_id.ToString(), 0);
        
        return uses;
    }
    public int ExternalGetEyeID()
    {
        return LoadInt(m_sEye, 0);
    }

    public void ExternalSaveEyeID(int InID)
    {
        SaveInt(m_sEye, InID);
    }

    public int GetPatternID()
    {
        return LoadInt(m_sPattern, 0);
    }

    public void SavePatternID(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt InID)
    {
        SaveInt(m_sPattern, InID);
    }

    /// <summary>
    /// Builds the key from the item id, or "noshopdata" when the item is null, followed by the
    /// color type name. Example: id 7 with EYE gives m_sColor + "7" + "EYE".
    /// </summary>
    private string GetColorName(DataHolder_Shop.ShopData InShopData, EColors InColorType)
    {
        string dataName = "noshopdata";
        if (InShopData != null)
        {
            dataName = InShopData.m_id.ToString();
        }
        string retVal = m_sColor + dataName + InColorType.ToString();
        return retVal;
    }

    /// <summary>
    /// The fallback depends on the color type. MAIN and SECONDARY always come from the color data
    /// holder. The other types come from the item's own defaults, or 0 when the item is null. A
    /// stored value always wins over the fallback.
    /// </summary>
    public int GetColor(DataHolder_Shop.ShopData InShopData, EColors InColorType)
    {
        int defaultReturn = 0;

        switch (InColorType)
        {
            case EColors.MAIN:
                {
                    defaultReturn = Core.GameManager.ObjectManager.DataHolderColor.m_defaultAvatarColor1;
                    break;
                }
            case EColors.SECONDARY:
                {
                    defaultReturn = Core.GameManager.ObjectManager.DataHolderColor.m_defaultAvatarColor2;
                    break;
                }
            case EColors.PATTERN:
                {
                    if (InShopData != null)
                    {
                        defaultReturn = InShopData.m_defaultColorPattern;
                    }
                    break;
                }
            case EColors.EYE:
                {
                    if (InShopData != null)
                    {
                        defaultReturn = InShopData.m_defaultColorEye;
                    }
                    break;
                }
            case EColors.ACCESSORY_MAIN:
                {
                    if (InShopData != null)
                    {
                        defaultReturn = InShopData.m_defaultColorAccessoryMain;
                    }
                    break;
                }
            case EColors.ACCESSORY_SECONDARY:
                {
                    if (InShopData != null)
                    {
                        defaultReturn = InShopData.m_defaultColorAccessorySecondary;
                    }
                    break;
                }
        }

        int retVal = LoadInt(this.GetColorName(InShopData, InColorType), defaultReturn);
        return retVal;
    }
    
    /// <summary>
    /// Writes only when the index differs from the current value, fallback included. Picking the
    /// default color when nothing is stored writes nothing, so later reads still follow the
    /// default.
    /// </summary>
    public void SaveColor(int InColorIndex, DataHolder_Shop.ShopData InShopData, EColors InColorType)
    {
        int currColorIndex = GetColor(InShopData, InColorType);

        if (currColorIndex != InColorIndex)
        {
            SaveInt(this.GetColorName(InShopData, InColorType), InColorIndex);
        }
    }

    /// <summary>
    /// Writes the new total to storage first and then updates the cache, so GetGems matches what is
    /// stored. A negative amount lowers the total.
    /// </summary>
    public void ExternalAddGems(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt InGems)
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredInt totalGems = m_gems + InGems;
        SaveInt(m_sGems, totalGems);        
        m_gems = totalGems;
    }

    /// <summary>
    /// Writes every row to the slot that matches its current list position, so slot numbers follow
    /// the list order at the time of the call.
    /// </summary>
    public void SaveScoreNames()
    {
        for (int i = 0; i < m_localLeaderboardPlayers.Count; i++)
        {
            SaveString(m_sPlayerName + i.ToString(), m_localLeaderboardPlayers[i].m_name);
            SaveInt(m_sScore + i.ToString(), m_localLeaderboardPlayers[i].m_score);
            SaveInt(m_sJetpacks + i.ToString(), m_localLeaderboardPlayers[i].m_jetpacks);
            SaveInt(m_sMagnets + i.ToString(), m_localLeaderboardPlayers[i].m_magnets);
            SaveInt(m_sShields + i.ToString(), m_localLeaderboardPlayers[i].m_shields);
            SaveInt(m_sRevives + i.ToString(), m_localLeaderboardPlayers[i].m_revives);
            SaveInt(m_sFans + i.ToString(), m_localLeaderboardPlayers[i].m_fans);
            SaveInt(m_sSprings + i.ToString(), m_localLeaderboardPlayers[i].m_springs);
            SaveInt(m_sTrampolines + i.ToString(), m_localLeaderboardPlayers[i].m_trampolines);
            SaveInt(m_sCannons + i.ToString(), m_localLeaderboardPlayers[i].m_cannons);
            SaveInt(m_sRockets + i.ToString(), m_localLeaderboardPlayers[i].m_rockets);
        }
    }

    /// <summary>
    /// Raises the m_sScore personal best on a strictly higher score, then adds the run as a row and
    /// drops the lowest-scoring row, so the list keeps its size.
    /// </summary>
    public void ExternalSetScore(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt InScore, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt InRevives, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt InFans, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt InSprings, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt InTrampolines,
        CodeStage.AntiCheat.ObscuredTypes.ObscuredInt InCannons, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt InRockets, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt InJetpacks, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt InShields, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt InMagnets)
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredInt highScore = this.GetScore();

        if (InScore > highScore)
        {
            highScore = InScore;
            SaveInt(m_sScore, highScore);
        }

        // Only a row scoring below this start value can be chosen for removal. If every row is at
        // or above it, index stays -1 and the list grows by one.
        int index = -1;
        int lowest = 9999999;

        LocalLeaderboardPlayer currLocalLeaderboardPlayer = new LocalLeaderboardPlayer();
        currLocalLeaderboardPlayer.m_score = InScore;
        currLocalLeaderboardPlayer.m_name = GetName();
        currLocalLeaderboardPlayer.m_revives = InRevives;
        currLocalLeaderboardPlayer.m_fans = InFans;
        currLocalLeaderboardPlayer.m_springs = InSprings;
        currLocalLeaderboardPlayer.m_trampolines = InTrampolines;
        currLocalLeaderboardPlayer.m_cannons = InCannons;
        currLocalLeaderboardPlayer.m_rockets = InRockets;
        currLocalLeaderboardPlayer.m_jetpacks = InJetpacks;
        currLocalLeaderboardPlayer.m_shields = InShields;
        currLocalLeaderboardPlayer.m_magnets = InMagnets;

        m_localLeaderboardPlayers.Add(currLocalLeaderboardPlayer);

        // A strict < keeps the first lowest row found. If the new score ties the minimum, the
        // older row at the lower index is the one removed. Example: rows 10000 down to 1000 plus a
        // new 4500; the 1000 row at index 9 goes and 4500 moves into index 9. A new 500 removes
        // itself.
        for(int counter = 0; counter < m_localLeaderboardPlayers.Count; counter++)
        {
            if(m_localLeaderboardPlayers[counter].m_score < lowest)
            {
                lowest = m_localLeaderboardPlayers[counter].m_score;
                index = counter;
            }
        }

        if(index != -1)
        {
            m_localLeaderboardPlayers.RemoveAt(index);
        }

        // Saving happens before the sort, so a new row is stored in the slot left by the removed
        // one. LoadLocalScores sorts again after loading, so the order on disk does not matter.
        for (int i = 0; i < m_localLeaderboardPlayers.Count; i++)
        {
            SaveString(m_sPlayerName + i.ToString(), m_localLeaderboardPlayers[i].m_name);
            SaveInt(m_sScore + i.ToString(), m_localLeaderboardPlayers[i].m_score);
            SaveInt(m_sJetpacks + i.ToString(), m_localLeaderboardPlayers[i].m_jetpacks);
            SaveInt(m_sMagnets + i.ToString(), m_localLeaderboardPlayers[i].m_magnets);
            SaveInt(m_sShields + i.ToString(), m_localLeaderboardPlayers[i].m_shields);
            SaveInt(m_sRevives + i.ToString(), m_localLeaderboardPlayers[i].m_revives);
            SaveInt(m_sFans + i.ToString(), m_localLeaderboardPlayers[i].m_fans);
            SaveInt(m_sSprings + i.ToString(), m_localLeaderboardPlayers[i].m_springs);
            SaveInt(m_sTrampolines + i.ToString(), m_localLeaderboardPlayers[i].m_trampolines);
            SaveInt(m_sCannons + i.ToString(), m_localLeaderboardPlayers[i].m_cannons);
            SaveInt(m_sRockets + i.ToString(), m_localLeaderboardPlayers[i].m_rockets);
        }

        StatManager.LeaderboardScoreComparer leaderBoardComparer = new StatManager.LeaderboardScoreComparer();
        m_localLeaderboardPlayers.Sort(leaderBoardComparer);       
    }

    private string m_deviceID;

    /// <summary>
    /// Every helper below puts the device id in front of the key, so the same key name read on
    /// another device id finds nothing and returns the default.
    /// </summary>
    private int LoadInt(string InName, int InDefault)
    {      
        return CodeStage.AntiCheat.PlayerPrefsObscured.GetInt(m_deviceID + InName, InDefault);
    }

    private float LoadFloat(string InName, float InDefault)
    {
        return CodeStage.AntiCheat.PlayerPrefsObscured.GetFloat(m_deviceID + InName, InDefault);
    }

    /// <summary>
    /// Booleans are stored as the ints 1 and 0; any stored value other than 1 reads as false.
    /// </summary>
    private bool LoadBool(string InName, bool InDefault)
    {       
        CodeStage.AntiCheat.ObscuredTypes.ObscuredInt defaultInt = 0;
        if(InDefault)
            defaultInt = 1;

        int intValue = CodeStage.AntiCheat.PlayerPrefsObscured.GetInt(m_deviceID + InName, defaultInt);
        
        bool returnValue = (intValue == 1);
        return returnValue;
    }

    private string LoadString(string InName, string InDefault)
    {        
        return CodeStage.AntiCheat.PlayerPrefsObscured.GetString(m_deviceID + InName, InDefault);
    }

    /// <summary>
    /// Each write is flushed at once. ExternalSetScore alone makes more than a hundred such writes
    /// and flushes.
    /// </summary>
    private void SaveInt(string InName, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt InValue)
    {
        CodeStage.AntiCheat.PlayerPrefsObscured.SetInt(m_deviceID + InName, InValue);
        CodeStage.AntiCheat.PlayerPrefsObscured.Save();
    }

    private void SaveBool(string InName, bool InValue)
    {        

        CodeStage.AntiCheat.ObscuredTypes.ObscuredInt boolAsInt = 0;
        if(InValue)
        {
            boolAsInt = 1;
        }

        CodeStage.AntiCheat.PlayerPrefsObscured.SetInt(m_deviceID + InName, boolAsInt);
        CodeStage.AntiCheat.PlayerPrefsObscured.Save();
    }

    private void SaveFloat(string InName, CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat InValue)
    {
        CodeStage.AntiCheat.PlayerPrefsObscured.SetFloat(m_deviceID + InName, InValue);
        CodeStage.AntiCheat.PlayerPrefsObscured.Save();
    }

    /// <summary>
    /// Public, but it uses the same device-id prefix as the private helpers.
    /// </summary>
    public void SaveString(string InName, CodeStage.AntiCheat.ObscuredTypes.ObscuredString InValue)
    {
        CodeStage.AntiCheat.PlayerPrefsObscured.SetString(m_deviceID + InName, InValue);
        CodeStage.AntiCheat.PlayerPrefsObscured.Save();
    }

    /// <summary>
    /// In-memory gem total, set by LoadGems and kept in step with storage by ExternalAddGems.
    /// </summary>
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_gems;
}
