/*
 * Runs the game's services (store purchases, ads, account sign-in, saving, the message box and the
 * friend list) inside a headless engine host and checks what the player would see. Each test gets
 * fresh static state and its own temporary data folder from the constructor, and Dispose deletes
 * those folders afterwards. Helpers build the scene objects each handler expects, in the child
 * order its code indexes, and Boot starts playFab over them. Restart quits and boots again, either
 * over the same folder or a new one, so that saves can be checked across starts and devices. Log
 * captures console output so that tests can read the engine's messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ServiceTests : IDisposable
{
    /// <summary>
    /// Captured once per type, before any test calls Log, so Dispose can always put the real
    /// console back.
    /// </summary>
    static readonly TextWriter stdout = Console.Out;
    /// <summary>
    /// Every folder a test points the game at, deleted in Dispose; index 0 is the first device's
    /// data folder.
    /// </summary>
    readonly List<string> dirs = new List<string>();
    playFab pf;
    settingHandler set;
    firstEntryHandler first;
    GameObject snd;
    /// <summary>
    /// The same Languages object the game reads; Statics fills it from the English resource, so
    /// expected texts are read through it rather than written out.
    /// </summary>
    static Languages L => adjustments.languageMessages;

    public ServiceTests()
    {
        // Reset comes first so the new folder, the statics and the store field below are set on a
        // clean host.
        EngineHost.Reset();
        NewDevice();
        // Derived from the first device's folder and set only here, so it keeps its value across
        // Restart(true); the new-device tests rely on this when a logged-in account gets its
        // progress back.
        Environment.SetEnvironmentVariable("PLAYFAB_TITLE_DIR", dirs[0] + "-title");
        // Registered so Dispose deletes it along with the device folders.
        dirs.Add(dirs[0] + "-title");
        Statics();
        // The store controller is a static field, so it is cleared through reflection; the
        // purchase test needs its first buy to find the store uninitialized.
        typeof(Purchaser).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // A fixed seed makes random choices repeat from run to run, such as where an offered ad
        // button lands, which the ad tests check by range.
        UnityEngine.Random.InitState(3);
    }

    public void Dispose()
    {
        // Log redirects Console.Out, so it is restored before the next test writes anything.
        Console.SetOut(stdout);
        foreach (var d in dirs) if (Directory.Exists(d)) Directory.Delete(d, true);
    }

    // The game's statics as a fresh process has them.
    static void Statics()
    {
        // Overwrites the existing object in place, so any code already holding L sees the English
        // texts.
        JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("English").text, L);
        messageHander.messages = new List<string>();
        // Clears session flags from any earlier test; a leftover loggedIn would let the add-friend
        // prompt open without a sign-in.
        playFab.UserName = null; playFab.loggedIn = playFab.loaded = playFab.firstTime = playFab.investmentMessage = false; playFab.timePassed = 0;
        firstEntryHandler.pending = InGameSignInHander.pending = false;
        // Three ball counters; the ad tests pay into index 0 or 1 to match MainControl.ballmode.
        homeMenuHandler.money = 0; homeMenuHandler.level = 0; ballCounter.ballcount = new long[3];
        MainControl.ballmode = MainControl.gameMode = MainControl.tutorialProgression = 0; MainControl.homemenu = MainControl.close = false;
        TutorialHandler.initiate = false; TutorialHandler.tutorialLevel = 0;
        investmentHander.investments = new int[15]; investmentHander.investmentTime = new double[15];
        friendScroll.currentTime = 0; friendScroll.numberOfFriend = 0; friendScroll.nameUp = false;
        // Ten names F0 to F9 with levels 0, 10, …, 90, of which the first five are held, so Bar
        // reads "F0/0" to "F4/40" before any scroll.
        friendScroll.friendlists = Enumerable.Range(0, 10).Select(i => "F" + i).ToArray();
        friendScroll.friendLevel = Enumerable.Range(0, 10).Select(i => i * 10).ToArray();
        friendScroll.currentHolding = new[] { 0, 1, 2, 3, 4 };
        // Ads start on with no mode chosen; the purchase test checks that only an approved
        // purchase turns them off.
        Adshandler.adsOn = true; Adshandler.rateUs = false; Adshandler.time = 0; Adshandler.mode = 0;
        // Stored volumes; the new-player test expects the root source at 0.4, half of this 0.8,
        // and the guest test expects 0.25 after a volume of 0.5 is set.
        adjustments.language = 0; adjustments.volume = 0.8f; adjustments.volume2 = 0.6f;
    }

    void NewDevice()
    {
        // A random N-format name means no two tests or devices share a folder.
        var d = Path.Combine(Path.GetTempPath(), "svc-" + Guid.NewGuid().ToString("N"));
        dirs.Add(d);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", d);
    }

    /// <summary>
    /// Makes a child named "k" holding the given components; callers create children in order,
    /// because handlers look them up by child index.
    /// </summary>
    static GameObject Kid(GameObject p, params Type[] t) { var g = new GameObject("k", t); g.transform.SetParent(p.transform); return g; }
    static T New<T>() where T : Component => new GameObject("c", typeof(T)).GetComponent<T>();
    static Text[] Texts(int n) => Enumerable.Range(0, n).Select(_ => New<Text>()).ToArray();
    /// <summary>
    /// Starts hidden, with the text child at index 0 that Label reads.
    /// </summary>
    static GameObject Notice() { var n = new GameObject("notice"); n.SetActive(false); Kid(n, typeof(Text)); return n; }
    /// <summary>
    /// Reads the text of child 0; it fits Notice and the signUp button that Panel builds.
    /// </summary>
    static string Label(Transform t) => t.GetChild(0).GetComponent<Text>().text;
    /// <summary>
    /// Single throws unless the data folder holds exactly one file, so every call also checks that
    /// the game wrote one save and nothing else.
    /// </summary>
    static string SaveText() => File.ReadAllText(Directory.GetFiles(Application.persistentDataPath).Single());
    static StringWriter Log() { var w = new StringWriter(); Console.SetOut(w); return w; }

    // A sign-in panel (first-launch or in-game) with the transforms it scales and its button label.
    T Panel<T>(bool active) where T : MonoBehaviour
    {
        var g = new GameObject("panel"); g.SetActive(active);
        var p = g.AddComponent<T>();
        foreach (var n in new[] { "newUser", "olduser", "nameEntry", "recoverPasswordEntry", "Friends" })
            typeof(T).GetField(n)?.SetValue(p, new GameObject(n).transform);
        var s = new GameObject("signUp"); Kid(s, typeof(Text));
        typeof(T).GetField("signUp").SetValue(p, s.transform);
        // Uses the current pf, so it must be called after Boot has made one.
        typeof(T).GetField("playfabManager").SetValue(p, pf);
        return p;
    }

    // playFab with the settings panel (the sound object with four children, its Text arrays) and the hidden first-launch panel; one frame runs its Start.
    void Boot()
    {
        // Child 3 is the source whose volume the tests compare with the second volume setting.
        snd = new GameObject("sounds", typeof(adjustments), typeof(AudioSource));
        for (int i = 0; i < 4; i++) Kid(snd, typeof(AudioSource));
        // The settings object starts hidden; the game fills its text arrays without it being
        // opened.
        var s = new GameObject("settings"); s.SetActive(false);
        set = s.AddComponent<settingHandler>(); set.sounds = snd.GetComponent<adjustments>();
        // The array sizes are the counts of texts the settings code fills; the tests read
        // accountText[0] and signinText[7].
        set.accountText = Texts(4); set.buttonText = Texts(5); set.signinText = Texts(13); set.TutText = Texts(17);
        pf = new GameObject("playFab").AddComponent<playFab>();
        first = Panel<firstEntryHandler>(false);
        // Wired before the step, so these references are already set when the first frame runs.
        pf.settings = set; pf.firstEntry = first;
        EngineHost.Step();
    }

    // Quit (saves), the old process gone (scene, PlayFab session), a fresh process's statics, a new start; on a new device the data folder is empty.
    void Restart(bool newDevice)
    {
        // Quitting while the old scene still exists lets the game save before Reset clears it.
        EngineHost.Quit();
        EngineHost.Reset();
        // Only the data folder changes, so a new device starts without a save while the title
        // folder stays.
        if (newDevice) NewDevice();
        Statics();
        Boot();
    }

    void First(int mode, string name, string email, string password)
    {
        // Mode 0 registers and mode 1 logs in with an existing account in these tests; mode 2,
        // used alone, plays as a guest.
        first.setEntryMode(mode); first.setName(name); first.setEmail(email); first.setPassword(password); first.registerAccountorLogin();
    }

    // The home screen around the in-game panel: child 4 the home menu, child 5 the profile (3 names, 4 money, 8 the panel, hidden).
    homeMenuHandler HomeWith(InGameSignInHander panel)
    {
        var ui = new GameObject("UI");
        // Four empty children put the home menu at index 4 and the profile at index 5.
        for (int i = 0; i < 4; i++) Kid(ui);
        var home = Kid(ui); home.SetActive(false);
        var prof = Kid(ui);
        // Children 3 and 4 each get two Text children; the rest stay empty.
        for (int i = 0; i < 8; i++) { var k = Kid(prof); if (i == 3 || i == 4) { Kid(k, typeof(Text)); Kid(k, typeof(Text)); } }
        // Added after the eight children, so the panel ends up at index 8.
        panel.transform.SetParent(prof.transform);
        return home.AddComponent<homeMenuHandler>();
    }

    static void Press(InGameSignInHander p, int mode, string email, string password)
    {
        // Like First but with no name, since the in-game panel only logs in or registers by email.
        p.setEntryMode(mode); p.setEmail(email); p.setPassword(password); p.registerAccountorLogin();
    }

    Adshandler Ads()
    {
        var a = new GameObject("ads").AddComponent<Adshandler>();
        for (int i = 0; i < 3; i++)
        {
            // Buttons start hidden; being active is what Offered treats as being on offer.
            var b = new GameObject("ad" + i, typeof(RectTransform)); b.SetActive(false);
            a.ads[i] = b.AddComponent<Button>();
            // Short pop and drop times let a button reach full scale within the 20 frames the
            // offer test runs.
            var p = b.AddComponent<buttonPop>(); p.endScale = Vector3.one; p.poptime = p.downtime = 0.1f;
        }
        a.notice = Notice();
        return a;
    }

    /// <summary>
    /// SingleOrDefault throws if two buttons are active, so each call also checks that at most one
    /// offer is showing.
    /// </summary>
    static Button Offered(Adshandler a) => a.ads.SingleOrDefault(b => b.gameObject.activeSelf);

    // Job 20: the store initializes; a purchase before that goes nowhere, an unpaid one is declined, one the test lets through pays levelRequirement[n]/2 or turns ads off.
    [Fact]
    public void Purchases_store_declines_unpaid_and_pays_an_approved_one()
    {
        var log = Log();
        var buyer = new GameObject("purchaser").AddComponent<Purchaser>();
        // Sent before any frame has run, so the store is not ready yet and the purchase is only
        // logged as failed.
        buyer.buyWithRealMoney(3);
        EngineHost.Run(2);
        Assert.Contains("BuyProductID FAIL. Not initialized.", log.ToString());
        Assert.Contains("OnInitialized: PASS", log.ToString());
        // Nothing approves this purchase, so it is declined and money stays 0.
        buyer.buyWithRealMoney(3);
        EngineHost.Run(2);
        Assert.Equal(0, homeMenuHandler.money);
        Assert.Contains("PurchaseFailureReason: PaymentDeclined", log.ToString());
        StandardPurchasingModule.ApproveNextPurchaseForTest();
        buyer.buyWithRealMoney(3);
        // Money is still 0 straight after the approved call, so payment comes only in a later
        // frame.
        Assert.Equal(0, homeMenuHandler.money);
        EngineHost.Run(2);
        // Product 3 pays half of levelRequirement[3], by integer division.
        Assert.Equal(adjustments.levelRequirement[3] / 2, homeMenuHandler.money);
        // Product 11 without approval leaves ads on; the next one, approved, turns them off and
        // leaves money unchanged.
        buyer.buyWithRealMoney(11);
        EngineHost.Run(2);
        Assert.True(Adshandler.adsOn);
        StandardPurchasingModule.ApproveNextPurchaseForTest();
        buyer.buyWithRealMoney(11);
        EngineHost.Run(2);
        Assert.False(Adshandler.adsOn);
        Assert.Equal(adjustments.levelRequirement[3] / 2, homeMenuHandler.money);
    }

    // Job 21: an offer drops a popping reward button, tapping it states the reward, yes plays the AdMob video and pays cash by level; AdMob used up, Unity Ads plays and pays balls; the next button falls at 3 units/s alone (issue 11).
    [Fact]
    public void Ads_offer_tap_and_yes_pays_by_mode()
    {
        var ads = Ads();
        // Level 2 decides the cash reward of $100 and ball mode 1 decides which counter the ball
        // reward fills.
        homeMenuHandler.level = 2; MainControl.ballmode = 1;
        EngineHost.Run(2);
        ads.AdsStart(1);
        var button = Offered(ads);
        Assert.NotNull(button);
        EngineHost.Run(20);
        Assert.True(button.transform.localScale.x > 0.99f);
        Assert.InRange(button.transform.localPosition.y, 60f, 63.7f);
        Assert.InRange(button.transform.localPosition.x, -122f, -79f);
        // Offering again while a button shows keeps mode 1, so a second offer does not replace the
        // first.
        ads.AdsStart(0);
        Assert.Equal(1, Adshandler.mode);
        ads.clickAds();
        Assert.False(button.gameObject.activeSelf);
        Assert.True(ads.notice.activeSelf);
        Assert.Equal(L.adsString[0] + "$100?", Label(ads.notice.transform));
        ads.YestoAds();
        EngineHost.Run(3);
        Assert.Equal(100, homeMenuHandler.money);
        Assert.False(ads.notice.activeSelf);
        ads.AdsStart(0);
        // The second provider is chosen now, and its reward is 500 balls instead of cash.
        Assert.Equal(2, ads.ad_provider);
        ads.clickAds();
        Assert.Equal(L.adsString[0] + "500" + L.adsString[1] + "?", Label(ads.notice.transform));
        ads.YestoAds();
        // The balls are added on the next frame, not during the yes call.
        Assert.Equal(0, ballCounter.ballcount[1]);
        EngineHost.Step();
        Assert.Equal(500, ballCounter.ballcount[1]);
        Assert.Equal(100, homeMenuHandler.money);
        Assert.False(ads.notice.activeSelf);
        ads.AdsStart(0);
        var next = Offered(ads).transform;
        // Read before any frame runs, so the range below measures this button's own fall over the
        // 50 frames.
        float top = next.localPosition.y;
        EngineHost.Run(50);
        Assert.InRange(top - next.localPosition.y, 2.7f, 3.01f);
    }

    // Job 21: no ad ready, no button; a button nobody taps falls to the bottom, hides and frees the slot for the next offer.
    [Fact]
    public void Ads_button_that_falls_away_frees_the_slot()
    {
        var ads = Ads();
        EngineHost.Step();
        ads.AdsStart(0);
        // -1 means no provider was ready, so no button is offered.
        Assert.Equal(-1, ads.ad_provider);
        Assert.Null(Offered(ads));
        EngineHost.Step();
        ads.AdsStart(0);
        var button = Offered(ads);
        EngineHost.Run(100, 0.5f);
        Assert.False(button.gameObject.activeSelf);
        // The button hides only after reaching -70 or lower, and its slot is then free, as the
        // offer below shows.
        Assert.True(button.transform.localPosition.y <= -70f);
        ads.AdsStart(1);
        Assert.Equal(1, Adshandler.mode);
        Assert.NotNull(Offered(ads));
    }

    // Job 21: a page ad keeps the gates shut until it closes, then the next one loads; none ready releases them at once; rate us opens the store page, and a later offer's yes plays the video again.
    [Fact]
    public void Ads_page_ads_and_rate_us()
    {
        var ads = Ads();
        EngineHost.Step();
        MainControl.close = true;
        // No page ad is ready yet, so the gate flag is cleared at once.
        ads.ShowPageAds();
        Assert.False(MainControl.close);
        EngineHost.Step();
        MainControl.close = true;
        // This time an ad shows: the flag stays set for one frame and clears on the next, once it
        // closes.
        ads.ShowPageAds();
        EngineHost.Step();
        Assert.True(MainControl.close);
        EngineHost.Step();
        Assert.False(MainControl.close);
        EngineHost.Step();
        MainControl.close = true;
        // The next page ad has loaded by now and releases the flag within two frames.
        ads.ShowPageAds();
        EngineHost.Run(2);
        Assert.False(MainControl.close);

        var log = Log();
        ads.rateUsAppear();
        Assert.True(ads.notice.activeSelf);
        Assert.Equal(L.adsString[5], Label(ads.notice.transform));
        ads.YestoAds();
        Assert.False(ads.notice.activeSelf);
        // Opening the store page is seen only as a console line, so the log is checked for its
        // prefix.
        Assert.Contains("OpenURL: market://details?id=", log.ToString());
        ads.AdsStart(0);
        ads.clickAds();
        ads.YestoAds();
        EngineHost.Run(4);
        // Ball mode is 0 after Statics, so the 500 balls go to counter 0.
        Assert.Equal(500, ballCounter.ballcount[0]);
    }

    // Job 22: register from the first-launch panel; a refused one leaves it open with the reason, a retry signs in, saves and closes it into the tutorial.
    [Fact]
    public void Account_register_from_first_launch_panel()
    {
        Boot();
        EngineHost.Run(2);
        // The button label before any request; it shows accountMenuString[6] while a request is
        // pending and returns to this one when a request is refused.
        Assert.Equal(L.SigninString[7], Label(first.signUp));
        // A three-character password is refused; the reason is queued as a message that starts
        // with playfabString[2] and names the password.
        First(0, "Ann", "ann@x.io", "123");
        Assert.True(firstEntryHandler.pending);
        Assert.Equal(L.accountMenuString[6], Label(first.signUp));
        EngineHost.Run(2);
        Assert.False(playFab.loggedIn);
        Assert.False(firstEntryHandler.pending);
        Assert.StartsWith(L.playfabString[2], messageHander.messages.Last());
        Assert.Contains("Password", messageHander.messages.Last());
        Assert.Equal(L.SigninString[7], Label(first.signUp));
        First(0, "Ann", "ann@x.io", "secret1");
        EngineHost.Run(4);
        Assert.True(playFab.loggedIn);
        Assert.Equal("Ann", playFab.UserName);
        Assert.Equal("ann@x.io", pf.exisitingEmail);
        Assert.Equal("secret1", pf.existingPassword);
        Assert.False(firstEntryHandler.pending);
        Assert.Equal(L.playfabString[0], messageHander.messages.Last());
        double now = DateTime.UtcNow.ToOADate();
        // currentTime is an OLE Automation date in days; 0.001 days is about 86 seconds before
        // now.
        Assert.InRange(friendScroll.currentTime, now - 0.001, now);
        Assert.InRange(playFab.timePassed, 0.01f, 0.1f);
        // The saved game records the account's email; the guest test expects "NONE" there instead.
        Assert.Contains("\"email\":\"ann@x.io\"", SaveText());
        EngineHost.Run(100);
        // Unity's == reports a destroyed object as null, so this checks that the panel was
        // destroyed, not only hidden.
        Assert.True(first == null);
        Assert.True(TutorialHandler.initiate);
        Assert.Equal(12, TutorialHandler.tutorialLevel);
    }

    // Job 22: a guest from the first-launch panel; in game a wrong password leaves them signed out with the reason and the button usable; BACK closes the panel and SIGN IN opens it again (issue 11); a retry logs in and keeps this device's progress.
    [Fact]
    public void Account_guest_then_in_game_login()
    {
        Boot();
        First(0, "Bob", "bob@x.io", "secret1");
        EngineHost.Run(4);
        // This 50 differs from the 300 set later, so the final assert shows which progress the
        // login kept.
        homeMenuHandler.money = 50;
        Restart(true);
        // Guest mode takes effect at once, with no frame run: loaded is set, the name is GUEST and
        // the save exists.
        first.setEntryMode(2);
        Assert.False(playFab.loggedIn);
        Assert.True(playFab.loaded);
        Assert.Equal("GUEST", playFab.UserName);
        Assert.Equal(L.Message[1], messageHander.messages.Last());
        Assert.Contains("\"email\":\"NONE\"", SaveText());
        EngineHost.Run(100);
        Assert.True(first == null);

        homeMenuHandler.money = 300;
        var panel = Panel<InGameSignInHander>(false);
        var home = HomeWith(panel);
        home.setSignIn();
        EngineHost.Run(100);
        // Mode 1 logs in; a wrong password leaves the guest state and queues a reason that starts
        // with playfabString[3].
        Press(panel, 1, "bob@x.io", "wrong12");
        Assert.True(InGameSignInHander.pending);
        EngineHost.Run(2);
        Assert.False(playFab.loggedIn);
        Assert.False(InGameSignInHander.pending);
        Assert.Equal("GUEST", playFab.UserName);
        Assert.StartsWith(L.playfabString[3], messageHander.messages.Last());
        Assert.Contains("password", messageHander.messages.Last());
        Assert.Equal(L.SigninString[8], Label(panel.signUp));
        panel.backgame();
        EngineHost.Run(100);
        Assert.False(panel.gameObject.activeSelf);
        home.setSignIn();
        EngineHost.Run(100);
        // Precision 1 means the scale only has to round to 1.0 at one decimal place, so the panel
        // has fully reopened.
        Assert.Equal(1f, panel.transform.localScale.x, 1);
        Press(panel, 1, "bob@x.io", "secret1");
        EngineHost.Run(4);
        Assert.True(playFab.loggedIn);
        Assert.Equal("Bob", playFab.UserName);
        Assert.Equal(L.playfabString[1], messageHander.messages.Last());
        // The device's 300 stays rather than the 50 the account had, and the save is written with
        // it.
        Assert.Equal(300, homeMenuHandler.money);
        Assert.Contains("\"money\":300", SaveText());
    }

    // Job 23: a new player starts with adjustments' values, counts and money 0, the first-launch panel, the language and both volumes.
    [Fact]
    public void Save_new_player_starts_from_adjustments()
    {
        // Every value here is set away from its default first, so each assert below shows that
        // Boot itself reset it.
        MainControl.UFOchance = 99; MainControl.doublegunCharge = 9; MainControl.jpReward = 9; MainControl.spawnTime = 9;
        abilityHandler.abilityLevel = new int[4]; homeMenuHandler.money = 55; ballCounter.ballcount = new long[] { 5, 5, 5 };
        Adshandler.adsOn = false; shophandler.shopitems = new[] { 1, 2, 3, 4 };
        Boot();
        Assert.Equal(adjustments.initalUfoChance, MainControl.UFOchance);
        Assert.Equal(adjustments.doubgunCharge, MainControl.doublegunCharge);
        Assert.Equal(adjustments.initialPJP, MainControl.jpReward);
        Assert.Equal(adjustments.pachinkoSpawnTime, MainControl.spawnTime);
        // The first three ability slots start at their durations from adjustments, and the fourth
        // at 0.
        Assert.Equal(new[] { adjustments.doubleChargeDuration, adjustments.slotTrickDuration, adjustments.seasameOpenDuration, 0 }, abilityHandler.abilityLevel);
        Assert.Equal(0, homeMenuHandler.money);
        Assert.Equal(new long[3], ballCounter.ballcount);
        Assert.Equal(15, investmentHander.investments.Length);
        Assert.Equal(15, investmentHander.investmentTime.Length);
        Assert.Equal(4, shophandler.shopTime.Length);
        Assert.Equal(new[] { -1, -1, -1, -1 }, shophandler.shopitems);
        Assert.True(Adshandler.adsOn);
        Assert.True(first.gameObject.activeSelf);
        Assert.False(playFab.loaded);
        Assert.Equal(L.accountMenuString[0], set.accountText[0].text);
        Assert.Equal(L.SigninString[0], set.signinText[7].text);
        // Half of the stored 0.8; child 3 takes the second stored volume, 0.6, as it is.
        Assert.Equal(0.4f, snd.GetComponent<AudioSource>().volume, 4);
        Assert.Equal(0.6f, snd.transform.GetChild(3).GetComponent<AudioSource>().volume, 4);
    }

    // Job 23: a guest's progress, language and volume survive a pause save, a quit and a new start, without the first-launch panel.
    [Fact]
    public void Save_guest_restored_on_a_new_start()
    {
        Boot();
        first.setEntryMode(2);
        homeMenuHandler.money = 1234; homeMenuHandler.level = 4; ballCounter.ballcount[1] = 55; MainControl.spawnTime = 0.9f;
        set.setlanguage(2); set.setVolumeSong(0.5f);
        // The pause alone writes the save, before any quit.
        EngineHost.Pause(true);
        Assert.Contains("\"money\":1234", SaveText());
        Restart(false);
        Assert.Equal(1234, homeMenuHandler.money);
        Assert.Equal(4, homeMenuHandler.level);
        Assert.Equal(new long[] { 0, 55, 0 }, ballCounter.ballcount);
        Assert.Equal(0.9f, MainControl.spawnTime);
        Assert.Equal("GUEST", playFab.UserName);
        Assert.True(playFab.loaded);
        Assert.False(playFab.loggedIn);
        Assert.False(first.gameObject.activeSelf);
        var ja = new Languages();
        // Language 2 is checked against the Japanese resource loaded into a separate object, so L
        // stays English.
        JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("Japanese").text, ja);
        Assert.Equal(2, adjustments.language);
        Assert.Equal(ja.accountMenuString[0], set.accountText[0].text);
        Assert.Equal(0.25f, snd.GetComponent<AudioSource>().volume, 4);
    }

    // Job 23: an account's progress comes back quietly on a new start, and on a new device by logging in from the first-launch panel.
    [Fact]
    public void Save_account_restored_on_a_new_device()
    {
        Boot();
        First(0, "Cat", "cat@x.io", "secret1");
        EngineHost.Run(4);
        homeMenuHandler.money = 5000; homeMenuHandler.level = 3; ballCounter.ballcount = new long[] { 10, 20, 30 }; MainControl.UFOchance = 7;
        Restart(false);
        EngineHost.Run(4);
        Assert.True(playFab.loggedIn);
        Assert.Equal("Cat", playFab.UserName);
        Assert.Equal(5000, homeMenuHandler.money);
        // playFab.messages is checked for the login message: a quiet sign-in on a new start queues
        // nothing.
        Assert.DoesNotContain(L.playfabString[1], messageHander.messages);
        Assert.False(first.gameObject.activeSelf);

        Restart(true);
        // The new, empty folder brings the first-launch panel back with money at 0.
        Assert.True(first.gameObject.activeSelf);
        Assert.Equal(0, homeMenuHandler.money);
        Assert.False(playFab.loggedIn);
        // Mode 1 logs in, with a null name because the account already has one.
        First(1, null, "cat@x.io", "secret1");
        EngineHost.Run(4);
        Assert.True(playFab.loggedIn);
        Assert.Equal("Cat", playFab.UserName);
        Assert.Equal(5000, homeMenuHandler.money);
        Assert.Equal(3, homeMenuHandler.level);
        Assert.Equal(new long[] { 10, 20, 30 }, ballCounter.ballcount);
        Assert.Equal(7, MainControl.UFOchance);
        // The restored progress is also written to the new device's save.
        Assert.Contains("\"money\":5000", SaveText());
        EngineHost.Run(100);
        Assert.True(first == null);
    }

    // Job 24: the message box shows the last two (older first), then the one left, then none.
    [Fact]
    public void Messages_show_last_two_then_one_then_none()
    {
        var g = new GameObject("messages"); g.SetActive(false);
        var box = g.AddComponent<messageHander>();
        box.message1 = New<Text>(); box.message2 = New<Text>();
        box.box1 = new GameObject("box1"); box.box2 = new GameObject("box2"); box.notice = new GameObject("notice");
        // Added while the box is inactive, so nothing is shown until it is activated.
        messageHander.messages.AddRange(new[] { "a", "b", "c" });
        g.SetActive(true);
        // The box updates on activation itself, with no frame run: it takes the last two messages,
        // older first, and removes them from the list.
        Assert.True(box.box1.activeSelf && box.box2.activeSelf);
        Assert.False(box.notice.activeSelf);
        Assert.Equal("b", box.message1.text);
        Assert.Equal("c", box.message2.text);
        Assert.Equal(new[] { "a" }, messageHander.messages);
        box.backgame();
        EngineHost.Run(100);
        Assert.False(g.activeSelf);
        g.SetActive(true);
        Assert.True(box.box1.activeSelf);
        Assert.False(box.box2.activeSelf);
        Assert.Equal("a", box.message1.text);
        Assert.Empty(messageHander.messages);
        box.backgame();
        // 150 frames, to be sure the box has closed before it opens a third time with nothing
        // left.
        EngineHost.Run(150);
        Assert.False(g.activeSelf);
        g.SetActive(true);
        Assert.False(box.box1.activeSelf || box.box2.activeSelf);
    }

    friendScroll Friends()
    {
        var g = new GameObject("friends"); g.SetActive(false);
        var f = g.AddComponent<friendScroll>();
        for (int i = 0; i < 5; i++)
        {
            var bar = new GameObject("bar"); Kid(bar, typeof(Text));
            // Child 1 of each bar holds the level Text as its child 1; Bar reads the name from
            // child 0.
            var lv = Kid(bar); Kid(lv); Kid(lv, typeof(Text));
            // Bars sit 5.9 apart: 7, 1.1, -4.8, -10.7 and -16.6.
            bar.transform.localPosition = new Vector3(0, 7 - 5.9f * i, 0);
            f.allbar[i] = bar.transform;
        }
        f.notice = Notice();
        // Scale zero means the name prompt starts closed; the prompt test expects 0.3 once it
        // opens.
        f.inputName = new GameObject("name").transform; f.inputName.localScale = Vector3.zero;
        f.uisounds = new GameObject("ui").AddComponent<playSound>();
        for (int i = 0; i < 5; i++) f.uisounds.sounds[i] = New<AudioSource>();
        // Activated last, so all references are set when the list first fills its bars.
        g.SetActive(true);
        return f;
    }

    /// <summary>
    /// Gives "name/level" for bar i, such as "F2/20".
    /// </summary>
    static string Bar(friendScroll f, int i) => f.allbar[i].GetChild(0).GetComponent<Text>().text + "/" + f.allbar[i].GetChild(1).GetChild(1).GetComponent<Text>().text;

    // Job 25: the list shows the held friends; scrolling up recycles the top bar below with the next friend, scrolling back brings the first one back on top.
    [Fact]
    public void Friends_list_shows_and_scrolls()
    {
        var f = Friends();
        Assert.Equal(new[] { "F0/0", "F1/10", "F2/20", "F3/30", "F4/40" }, Enumerable.Range(0, 5).Select(i => Bar(f, i)));
        // Scrolling moves bar 1 from 1.1 to 4.6, and bar 0 goes from 7 to -19, below the others,
        // showing friend 5.
        f.moveQueue(0.1f);
        EngineHost.Step();
        Assert.Equal("F5/50", Bar(f, 0));
        Assert.Equal(5, friendScroll.currentHolding[0]);
        Assert.Equal(-19f, f.allbar[0].localPosition.y, 3);
        Assert.Equal(4.6f, f.allbar[1].localPosition.y, 3);
        // Scrolling back puts bar 0 at 7 again with friend 0.
        f.moveQueue(0f);
        EngineHost.Step();
        Assert.Equal("F0/0", Bar(f, 0));
        Assert.Equal(0, friendScroll.currentHolding[0]);
        Assert.Equal(7f, f.allbar[0].localPosition.y, 3);
    }

    // Job 25 (issue 12): a friend added by name shows with the level from its saved game and counts (an investment 97% through its cooldown is ready, the cooldown being 5% shorter); an unknown name changes nothing and queues the reason; a new start signs in quietly and shows the friend again.
    [Fact]
    public void Friends_added_by_name_show_count_and_come_back()
    {
        Boot();
        First(0, "Dan", "dan@x.io", "secret1");
        EngineHost.Run(4);
        // The first account's level 5 is saved and shown later when it is added as a friend.
        homeMenuHandler.level = 5;
        Restart(true);
        First(0, "Eve", "eve@x.io", "secret1");
        EngineHost.Run(6);
        // A new account's list holds ten "NONE" entries.
        Assert.Equal(Enumerable.Repeat("NONE", 10), friendScroll.friendlists);
        var f = Friends();
        pf.friendList = f;
        investmentHander.investments[0] = 1;
        // currentTime minus a part of cooldown 0; with the 0.97 factor, an investment made this
        // long ago counts as ready only with the shorter cooldown the friend gives.
        investmentHander.investmentTime[0] = friendScroll.currentTime - adjustments.coolDown[0] * 0.97 * 0.000012;
        EngineHost.Step();
        // With no friend yet, that investment is not ready.
        Assert.False(playFab.investmentMessage);

        f.bringNameInput();
        pf.AddFriend("Dan");
        EngineHost.Run(4);
        Assert.False(friendScroll.nameUp);
        Assert.Equal(1, friendScroll.numberOfFriend);
        Assert.Equal(new[] { "Dan/5", "NONE/0" }, new[] { Bar(f, 0), Bar(f, 1) });
        // Adding the friend makes the waiting investment ready and queues playfabString[4].
        Assert.True(playFab.investmentMessage);
        Assert.Equal(L.playfabString[4], messageHander.messages.Last());

        f.bringNameInput();
        pf.AddFriend("Nobody");
        EngineHost.Run(4);
        Assert.False(friendScroll.nameUp);
        // Unknown names queue the service's own error text, and the list keeps its one friend.
        Assert.Equal("User not found.", messageHander.messages.Last());
        Assert.Equal((1, "Dan/5"), (friendScroll.numberOfFriend, Bar(f, 0)));

        Restart(false);
        EngineHost.Run(6);
        Assert.Equal("Eve", playFab.UserName);
        Assert.Equal(new[] { "Dan", "NONE" }, friendScroll.friendlists.Take(2));
        // After the quiet sign-in, the friend's level 5 and the count of 1 come back.
        Assert.Equal((5, 1), (friendScroll.friendLevel[0], friendScroll.numberOfFriend));
    }

    // Job 25: the add-friend prompt opens only for a signed-in player whose list is not full; otherwise the notice says why.
    [Fact]
    public void Friends_add_prompt_needs_sign_in_and_room()
    {
        var f = Friends();
        f.bringNameInput();
        Assert.False(friendScroll.nameUp);
        Assert.True(f.notice.activeSelf);
        Assert.Equal(L.accountMenuString[5], Label(f.notice.transform));
        // Sound 1 plays whenever the notice explains the refusal.
        Assert.True(f.uisounds.sounds[1].isPlaying);
        f.notice.SetActive(false);
        // Ten friends is a full list, so the prompt stays shut with accountMenuString[4].
        playFab.loggedIn = true; friendScroll.numberOfFriend = 10;
        f.bringNameInput();
        Assert.False(friendScroll.nameUp);
        Assert.Equal(L.accountMenuString[4], Label(f.notice.transform));
        f.notice.SetActive(false);
        friendScroll.numberOfFriend = 9;
        f.bringNameInput();
        Assert.True(friendScroll.nameUp);
        Assert.False(f.notice.activeSelf);
        EngineHost.Run(100);
        // Two decimal places allow for the prompt's scale still being close to its end value.
        Assert.Equal(0.3f, f.inputName.localScale.x, 2);
    }
}
