/*
 * Keeps the player's progress in static fields spread across many game classes, and moves all of
 * it at once between those statics and a PlayerData object through Sync, in either direction.
 * Start reads playerData.json from the persistent data folder, or else builds new-player defaults
 * and opens the first-entry panel; it then pushes the language and volumes to the settings
 * handler. A saved email starts a silent login. Register and login run as chained callbacks:
 * server time, then the account's data, then a save that also uploads under the key "save", then
 * the friends list. Pause and quit save only once loaded is true, and Update queues the
 * investment-ready message at most once until investmentMessage is cleared.
 */
using System.Collections.Generic;
using System.IO;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

/// <summary>
/// Data manager: loads the save at start (or sets up a new player), saves it to a file and to the
/// PlayFab account, registers or logs in, and keeps the account's friends list. playfabString:
/// 0 registered, 1 logged in, 2 register failed, 3 login failed (the reason follows), 4 an
/// investment is ready.
/// </summary>
public class playFab : MonoBehaviour
{
    /// <summary>
    /// Set from the save by Sync, or on sign-in from the given name, else the account save's
    /// userName, else the email.
    /// </summary>
    public static string UserName;
    public static bool loggedIn, loaded, firstTime, investmentMessage;
    public static float timePassed; // seconds since friendScroll.currentTime came from the server
    /// <summary>
    /// "NONE" marks no account: Start logs in only when the loaded save holds some other email.
    /// </summary>
    public string exisitingEmail = "NONE", existingPassword = "NONE";
    public settingHandler settings;
    public firstEntryHandler firstEntry;
    public friendScroll friendList;
    bool quiet; // the login from the save shows no welcome message

    string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerData.json"); } }

    void Start()
    {
        loggedIn = false;
        timePassed = 0;
        // loaded also gates saving. With no file it stays false, so pause and quit write nothing
        // until a sign-in sets it.
        loaded = File.Exists(FilePath);
        if (loaded)
        {
            // Loading also restores exisitingEmail and existingPassword through Sync, so the check
            // below sees the saved account.
            Sync(JsonUtility.FromJson<PlayerData>(File.ReadAllText(FilePath)), false);
            if (exisitingEmail != "NONE")
            {
                firstTime = false;
                // quiet suppresses the welcome message of this automatic login; Done clears it
                // after either success or failure.
                quiet = true;
                LoginAccount(exisitingEmail, existingPassword);
            }
        }
        else
        {
            // A new player's defaults go into the statics now, but no file is written here.
            Sync(NewPlayer(), false);
            firstEntry.gameObject.SetActive(true);
        }
        // Runs after either Sync, so the settings handler gets the loaded or default language and
        // volumes.
        ApplySettings();
    }

    void Update()
    {
        timePassed += Time.deltaTime;
        // One message when an owned investment is ready; closing the investment menu clears the flag.
        if (!investmentMessage && friendScroll.currentTime != 0)
        {
            // Each friend cuts cool-downs by 5%: 4 friends give 1 - 20/100 = 0.8. The list is
            // capped at 10 in LoadFriends, so the factor stays at or above 0.5.
            float upgrade1 = 1 - (friendScroll.numberOfFriend * 5) / 100f;
            for (int i = 0; i < 15; i++)
            {
                // currentTime is an OLE Automation date in days (ToOADate in SignedIn), and
                // investmentTime[i] is subtracted from it directly.
                float gap = (float)(friendScroll.currentTime - investmentHander.investmentTime[i]);
                // Only owned slots (count above 0) are checked. The remaining time is the rounded,
                // scaled cool-down, less the rounded gap/0.0000120, less the whole seconds since
                // the server time arrived. For example, coolDown 100 at factor 0.8 gives 80; less
                // 50 and less 30 (timePassed 30.7) leaves 0, so the slot counts as ready.
                if (investmentHander.investments[i] > 0 && Mathf.RoundToInt(adjustments.coolDown[i] * upgrade1) - Mathf.RoundToInt(gap / 0.0000120f) - (int)timePassed <= 0)
                {
                    messageHander.messages.Add(adjustments.languageMessages.playfabString[4]);
                    investmentMessage = true;
                    // The flag and the break give one message, however many investments are ready.
                    break;
                }
            }
        }
    }

    void OnApplicationPause(bool paused)
    {
        // Saves when the game is paused, not when it resumes.
        if (paused && loaded) SaveGame();
    }

    void OnApplicationQuit()
    {
        if (loaded) SaveGame();
    }

    public void SaveGame()
    {
        // With save true, Sync fills this fresh object from the statics, so the file reflects the
        // current game.
        PlayerData data = new PlayerData();
        Sync(data, true);
        string json = JsonUtility.ToJson(data);
        Directory.CreateDirectory(Application.persistentDataPath);
        // The local file is written whether or not the upload below runs or succeeds.
        File.WriteAllText(FilePath, json);
        if (loggedIn)
        {
            // Stored under "save", the key Saved reads back, both for this player and for friends.
            var request = new UpdateUserDataRequest { Data = new Dictionary<string, string> { { "save", json } } };
            // A failed upload is only logged; the local file already holds the data.
            PlayFabClientAPI.UpdateUserData(request, r => { }, e => Debug.Log("save upload failed: " + e.ErrorMessage));
        }
    }

    public void RegisterAccount(string name, string email, string password)
    {
        var request = new RegisterPlayFabUserRequest { Username = name, Email = email, Password = password };
        // The name typed at registration becomes UserName; on failure, message 2 is shown with the
        // server's reason.
        PlayFabClientAPI.RegisterPlayFabUser(request, r => SignedIn(name, email, password, 0), e => Failed(2, e));
    }

    public void LoginAccount(string email, string password)
    {
        var request = new LoginWithEmailAddressRequest { Email = email, Password = password };
        // Login passes no name, so SignedIn takes it from the account's save.
        PlayFabClientAPI.LoginWithEmailAddress(request, r => SignedIn(null, email, password, 1), e => Failed(3, e));
    }

    // After register (message 0) or login (1): server time, then the account's save. On a login the
    // name comes from that save. First launch takes the account's progress; in game this device's wins.
    void SignedIn(string name, string email, string password, int message)
    {
        // Fetches the time first and the user data inside its callback, so currentTime is set
        // before the account is used. A failure at either step shows message + 2: 2 for register,
        // 3 for login.
        PlayFabClientAPI.GetTime(new GetTimeRequest(), t =>
        {
            friendScroll.currentTime = t.Time.ToOADate();
            // timePassed restarts with each fresh server time, because Update subtracts it on top
            // of the gap from currentTime.
            timePassed = 0;
            PlayFabClientAPI.GetUserData(new GetUserDataRequest(), u =>
            {
                PlayerData account = Saved(u);
                // Taking the account's data runs Sync in load mode, which also overwrites
                // exisitingEmail and existingPassword; the lines below set them again.
                if (firstTime && account != null)
                {
                    Sync(account, false);
                    ApplySettings();
                }
                // A login (name null) with a saved game takes that save's userName; without a save
                // it takes the email.
                UserName = name ?? (account != null ? account.userName : email);
                // Kept so the next SaveGame stores them and the next Start logs in automatically.
                exisitingEmail = email;
                existingPassword = password;
                loggedIn = true;
                // loggedIn must be set before SaveGame, which uploads only when it is true. loaded
                // lets later pauses and quits save.
                loaded = true;
                if (!quiet) messageHander.messages.Add(adjustments.languageMessages.playfabString[message]);
                SaveGame();
                LoadFriends();
                if (firstTime && firstEntry != null) firstEntry.backgame();
                // Each sign-in ends here or in Failed, so the pending flags and quiet never stay
                // set after an answer.
                Done();
            }, e => Failed(message + 2, e));
        }, e => Failed(message + 2, e));
    }

    // The friends list's name input hands the typed name here: add that user as a friend and reload
    // the list, or queue the server's reason. Either way the input closes.
    public void AddFriend(string friendName)
    {
        var request = new AddFriendRequest { FriendUsername = friendName };
        PlayFabClientAPI.AddFriend(request, r =>
        {
            friendScroll.nameUp = false;
            LoadFriends();
        }, e =>
        {
            messageHander.messages.Add(e.ErrorMessage);
            friendScroll.nameUp = false;
        });
    }

    // The account's friends into the list: names ("NONE" for the empty slots), the count, and each
    // friend's level from that friend's saved game.
    void LoadFriends()
    {
        PlayFabClientAPI.GetFriendsList(new GetFriendsListRequest(), r =>
        {
            // Only the first 10 friends are kept; slots past the count become "NONE" with level 0.
            friendScroll.numberOfFriend = System.Math.Min(r.Friends.Count, 10);
            for (int i = 0; i < 10; i++)
            {
                friendScroll.friendlists[i] = i < friendScroll.numberOfFriend ? r.Friends[i].Username : "NONE";
                friendScroll.friendLevel[i] = 0;
            }
            for (int i = 0; i < friendScroll.numberOfFriend; i++)
            {
                // slot copies i so each callback writes its own index; the answers arrive on later
                // frames, after the loop has finished.
                int slot = i;
                PlayFabClientAPI.GetUserData(new GetUserDataRequest { PlayFabId = r.Friends[i].FriendPlayFabId }, u =>
                {
                    PlayerData saved = Saved(u);
                    if (saved != null) friendScroll.friendLevel[slot] = saved.playerLevel;
                    // The list is redrawn after each friend's answer, and once straight away
                    // below, so names show before any level arrives.
                    ShowFriends();
                }, e => Debug.Log("friend's data failed: " + e.ErrorMessage));
            }
            ShowFriends();
        }, e => Debug.Log("friends list failed: " + e.ErrorMessage));
    }

    // The saved game in an account's data, or null when it has none.
    static PlayerData Saved(GetUserDataResult u)
    {
        UserDataRecord record;
        // A save field missing from the stored JSON keeps its C# default in the result.
        return u.Data.TryGetValue("save", out record) ? JsonUtility.FromJson<PlayerData>(record.Value) : null;
    }

    void ShowFriends()
    {
        // friendList may be left unset, and then nothing is redrawn.
        if (friendList != null) friendList.setFriends();
    }

    void Failed(int message, PlayFabError error)
    {
        // Shows the text at index 2 or 3 with the server's reason appended.
        messageHander.messages.Add(adjustments.languageMessages.playfabString[message] + error.ErrorMessage);
        Done();
    }

    void Done()
    {
        firstEntryHandler.pending = false;
        InGameSignInHander.pending = false;
        quiet = false;
    }

    void ApplySettings()
    {
        // Copies the static language and volumes into the settings handler, so settings must be
        // assigned before Start.
        settings.setlanguage(adjustments.language);
        settings.setVolumeSong(adjustments.volume);
        settings.setVolumeSound(adjustments.volume2);
    }

    // A new player's save: tuned values from adjustments, counts and money 0, ads on.
    PlayerData NewPlayer()
    {
        // Fields not set here, such as money, playerLevel, slotchance and tutorialProgression,
        // take their C# defaults of 0 or false; shopItems starts at -1 in each of its 4 slots.
        return new PlayerData
        {
            ballcount = new long[3], abilityCharge = new float[4], bonusLights = new bool[7], pinballLights = new bool[28], UFObingo = new bool[16],
            JpReward = adjustments.initialPJP, pachinkoMultipler = 1, shootingRate = adjustments.pachinkoSpawnTime, slotbonus = 1,
            bonusJp = adjustments.bonusJP, bonusBallAmount = adjustments.intialBonusChance, bonusTopPrice = adjustments.initalBonusTop,
            pinballJp = adjustments.pinballJP, pinballAmount = adjustments.initialPinballChance, pinballMultupler = 1,
            UfoJP = adjustments.UFOjackpot, UFOchance = adjustments.initalUfoChance,
            cannonrate = adjustments.initialCannonRate, shootingMultipler = 1, cannonDamage = adjustments.cannonDamage,
            gameStealCharge = adjustments.gameStealCharge, openSCharge = adjustments.seasameopenCharge,
            doubleGunCharge = adjustments.doubgunCharge, slotTrickCharge = adjustments.slotTrickCharge,
            abilityLevel = new int[] { adjustments.doubleChargeDuration, adjustments.slotTrickDuration, adjustments.seasameOpenDuration, 0 },
            userName = "GUEST", email = "NONE", password = "NONE",
            investment = new int[15], investmentTime = new double[15], shoptime = new double[4], shopItems = new int[] { -1, -1, -1, -1 },
            volume = adjustments.volume, volume2 = adjustments.volume2, language = adjustments.language, adsON = true
        };
    }

    // Each save field and the static of the same meaning: save copies into d, load copies out of it.
    void Sync(PlayerData d, bool save)
    {
        // Both directions use this one list, so a newly saved value needs a PlayerData field and a
        // line here, or it is neither saved nor loaded.
        M(save, ref d.ballcount, ref ballCounter.ballcount); M(save, ref d.money, ref homeMenuHandler.money);
        M(save, ref d.playerLevel, ref homeMenuHandler.level); M(save, ref d.slotchance, ref slotMechanism.slotchance);
        M(save, ref d.ballmode, ref MainControl.ballmode); M(save, ref d.tutorialProgression, ref MainControl.tutorialProgression);
        M(save, ref d.JpReward, ref MainControl.jpReward); M(save, ref d.pachinkoMultipler, ref MainControl.pachinkoMultiplier);
        M(save, ref d.shootingRate, ref MainControl.spawnTime); M(save, ref d.slotbonus, ref MainControl.slotBonusChance);
        M(save, ref d.bonusLightUp, ref bonusMechanism.lightUp); M(save, ref d.bonusLights, ref bonusMechanism.lights);
        M(save, ref d.bonusTopPrice, ref bonusMechanism.topPrice); M(save, ref d.bonusJp, ref MainControl.bonusJp);
        M(save, ref d.bonusBallAmount, ref MainControl.bonusBallAmount);
        M(save, ref d.pinballLights, ref pinballMechanism.lights); M(save, ref d.pinballLightsUp, ref pinballMechanism.lightUp);
        M(save, ref d.pinballMultupler, ref pinballMechanism.multipler); M(save, ref d.pinballJp, ref MainControl.pinBallJP);
        M(save, ref d.pinballAmount, ref MainControl.pinballAmount);
        M(save, ref d.UFObingo, ref UFOmechanism.bingo); M(save, ref d.UfoJP, ref MainControl.UfoJP); M(save, ref d.UFOchance, ref MainControl.UFOchance);
        M(save, ref d.cannonrate, ref MainControl.cannonrate); M(save, ref d.shootingMultipler, ref MainControl.shootingMultipler);
        M(save, ref d.cannonDamage, ref MainControl.cannondamage);
        M(save, ref d.abilityCharge, ref abilityHandler.abilityCharge); M(save, ref d.abilityLevel, ref abilityHandler.abilityLevel);
        M(save, ref d.doubleGunCharge, ref MainControl.doublegunCharge); M(save, ref d.slotTrickCharge, ref TriggerSlot.slottrickCharge);
        M(save, ref d.openSCharge, ref bumperRepel.sesameOpenCharge); M(save, ref d.gameStealCharge, ref eventTrigger.gameStealCharge);
        M(save, ref d.investment, ref investmentHander.investments); M(save, ref d.investmentTime, ref investmentHander.investmentTime);
        M(save, ref d.shoptime, ref shophandler.shopTime); M(save, ref d.shopItems, ref shophandler.shopitems);
        M(save, ref d.adsON, ref Adshandler.adsOn); M(save, ref d.volume, ref adjustments.volume);
        M(save, ref d.volume2, ref adjustments.volume2); M(save, ref d.language, ref adjustments.language);
        M(save, ref d.userName, ref UserName); M(save, ref d.email, ref exisitingEmail); M(save, ref d.password, ref existingPassword);
    }

    static void M<T>(bool save, ref T field, ref T value)
    {
        // Arrays move as references. After a load, a static array is the very one JsonUtility
        // built; a PlayerData being saved points at the live static arrays until ToJson serializes
        // them.
        if (save) field = value; else value = field;
    }
}
