/*
 * Runs a home menu overlay. On enable it fades in two background images, slides a menu panel up
 * and reveals its buttons one at a time; on back it plays that sequence in reverse and hands music
 * back to the game. Sibling sub-menus open and close by scaling with SmoothDamp, and each is
 * filled from static game state such as level, money, ball counts and upgrade stats. The ball
 * exchange stages its changes in tempExchange while scrollbars move and applies them only in
 * confirmExchange. Upgrades go through bringOutUpgradeMenu, which records the choice and its
 * price, and then addUpgrade, which charges for it and raises the matching stats and slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class homeMenuHandler : MonoBehaviour {
    /// <summary>
    /// Shared player level; setMenu uses it to unlock the two extra ball scrollbars and to index
    /// the level name table.
    /// </summary>
    public static int level;
    /// <summary>
    /// Shared coin balance; upgrades deduct from it and confirmExchange adds the staged exchange
    /// coins to it.
    /// </summary>
    public static long money;
    /// <summary>
    /// Grey tint whose alpha is animated and written to both background images; OnEnable does not
    /// reset it, so alpha carries over from the previous fade-out.
    /// </summary>
    Color bgColor = new Color(0.204f, 0.204f, 0.204f,0f);
    public playSound uisounds;
    public GameObject notice;
    public GameObject noticeMenu;
    public GameObject lock1;
    public GameObject lock2;
    public MainControl mainControl;
    public Scrollbar ball1;
    public Scrollbar ball2;
    /// <summary>
    /// Intro and exit phase flags: bgStart means the fade-in is done, inpos means the menu and
    /// buttons are in place, backgame means exit was requested, and outpos means the menu has slid
    /// out.
    /// </summary>
    bool bgStart = false;
    bool inpos = false;
    bool backgame = false;
    /// <summary>
    /// Each slider holds purchased steps divided by 10, so 0.1 per upgrade and 1 when maxed.
    /// </summary>
    public Slider[] ability = new Slider[4];
    public Slider[] gameUpgarde = new Slider[10];
    public Text exchangetext1;
    public Text exchangetext2;
    public Text exchangetext3;
    /// <summary>
    /// Multiplier applied to every upgrade price in bringOutUpgradeMenu before truncating to int.
    /// </summary>
    public static float discount=1;
    bool outpos = false;
    /// <summary>
    /// Index of the sub-menu being grown (upMenu) or shrunk (downMenu); 0 means none. Index n is
    /// the parent's child 4+n.
    /// </summary>
    int upMenu=0;
    int downMenu=0;
    /// <summary>
    /// SmoothDamp velocity shared by the grow and shrink animations, since only one runs per frame.
    /// </summary>
    Vector3 reference = Vector3.zero;
    /// <summary>
    /// Phase timer advanced at 3 per second; its integer part chooses which button child to show or
    /// pop.
    /// </summary>
    float time = 0;
    /// <summary>
    /// upgradeSelection and selectionCost are set by bringOutUpgradeMenu and read by addUpgrade
    /// after the dialog is confirmed.
    /// </summary>
    int upgradeSelection;
    int selectionCost;
    /// <summary>
    /// Slots 0 to 2 hold the proposed ball count for each ball type. Slots 3 to 5 hold the coin
    /// change for that type, positive when selling balls and negative when buying.
    /// </summary>
    long[] tempExchange = new long[6];
    /// <summary>
    /// Coins per ball for each of the three types; ExchangeBall multiplies ball differences by
    /// these to price them.
    /// </summary>
    public static float[] exchangeRate = { 0.1f, 1f, 10f };
    /// <summary>
    /// Resets the phase flags so the intro replays on every activation, starts the home music and
    /// writes the exchange-rate labels.
    /// </summary>
    private void OnEnable()
    {
        bgStart = false;
        inpos = false;
        backgame = false;
        outpos = false;
        mainControl.startHBgm();
        // Each label shows balls:coins as the left count divided by the rate. Specific alternative
        // rates get a different left count; for example, a rate of 8 for the third type displays
        // "8:1" and the default 10 displays "10:1".
        if (exchangeRate[0] == 0.08f)
        {
            exchangetext1.text = "2:" + 2f / exchangeRate[0];
        }else if (exchangeRate[0] == 0.12f)
        {
            exchangetext1.text = "3:" + 3f / exchangeRate[0];
        }
        else
        {
            exchangetext1.text = "1:" + 1f / exchangeRate[0];
        }
        if (exchangeRate[1] == 0.8f)
        {
            exchangetext2.text = "4:" + 4f / exchangeRate[1];
        }
        else if (exchangeRate[1] == 1.2f)
        {
            exchangetext2.text = "6:" + 6 / exchangeRate[1];
        }
        else
        {
            exchangetext2.text = "1:" + 1f / exchangeRate[1];
        }
        if (exchangeRate[2] == 8)
        {
            exchangetext3.text = "8:" + 8f / exchangeRate[2];
        }
        else if (exchangeRate[2] == 12)
        {
            exchangetext3.text = "12:" + 12f / exchangeRate[2];
        }
        else
        {
            exchangetext3.text = "10:" + 10f / exchangeRate[2];
        }
    }
    // Update is called once per frame
    void Update () {
        // First phase: alpha rises by half a unit per second, so a full fade from 0 takes about
        // two seconds. When the next step would reach 1, the phase ends without writing that final
        // step.
        if (!bgStart)
        {
            Image bg = transform.GetChild(0).GetComponent<Image>();
            Image bg2 = transform.GetChild(1).GetComponent<Image>();
            // The check reads the image's current alpha while the increment goes to bgColor, so
            // both stay in step only because both images receive bgColor every frame.
            if (bg.color.a + Time.deltaTime / 2f < 1)
            {
                bgColor.a += Time.deltaTime / 2f;
                bg.color = bgColor;
                bg2.color = bgColor;
            }
            else
            {
                bgStart = true;
            }
        }
        else if(!inpos)
        {
            // Second phase: child 2 slides up 40 units per second until its local y reaches -21.4,
            // then the timer reveals buttons.
            Transform menu = transform.GetChild(2);
                if (menu.localPosition.y < -21.4f) {
                    menu.Translate(Vector3.up * Time.deltaTime * 40);
                }
                else
                {
                    time += Time.deltaTime*3;
                    // With time advancing from 0, children 3 up to 9 are activated in turn. The
                    // phase ends on the frame time passes 6, when (int)time is 6 and child 9 is
                    // shown, and time is reset for the exit sequence.
                    if (!transform.GetChild(3+(int)time).gameObject.activeInHierarchy)
                    {
                        transform.GetChild(3 + (int)time).gameObject.SetActive(true);
                    }
                    if (time > 6f)
                    {
                        inpos = true;
                        time = 0;
                    }
                }
                
            
        }
        // The exit sequence runs alongside the intro phases, not after them.
        if (backgame)
        {
            backGame();
        }
        // Growing takes priority, so a shrink request waits until any grow has finished.
        if (upMenu != 0)
        {
            UpMenu(upMenu);
        }
        else if (downMenu != 0)
        {
            DownMenu(downMenu);
        }
    }
    /// <summary>
    /// Exit sequence: while the menu slides down toward -87.4, the buttons pop out from child 9
    /// down to child 3 through buttonPop with direction false. After that the backgrounds fade out.
    /// </summary>
    void backGame()
    {
        if (!outpos)
        {
            Transform menu = transform.GetChild(2);
            if (menu.localPosition.y > -87.4f)
            {
                menu.Translate(Vector3.down * Time.deltaTime * 40);
            }
            time += Time.deltaTime * 3;
            // 9-(int)time walks the buttons in reverse: time 0 pops child 9, and time just above 6
            // pops child 3.
            if (transform.GetChild(9 - (int)time).gameObject.activeInHierarchy)
            {
                buttonPop buttons = transform.GetChild(9 - (int)time).GetComponent<buttonPop>();
                buttons.pop = true;
                buttons.direction = false;
            }
            if (time > 6f)
            {
                outpos = true;
                time = 0;
                // Clearing MainControl.close happens once, when all buttons have been popped and
                // before the fade-out.
                MainControl.close = false;
           }
        }
        else
        {
            Image bg = transform.GetChild(0).GetComponent<Image>();
            Image bg2 = transform.GetChild(1).GetComponent<Image>();
            // Fades at the same half a unit per second as the intro. When the next step would
            // reach 0, the game music restarts and this object deactivates, which stops Update
            // until OnEnable resets the flags.
            if (bg.color.a - Time.deltaTime/2f > 0)
            {
                bgColor.a -= Time.deltaTime / 2f;
                bg.color = bgColor;
                bg2.color = bgColor;
            }
            else
            {
                mainControl.startBgm();
                gameObject.SetActive(false);

            }
        }
    }
    public void setBackGame()
    {
        // The exit starts on the next Update; nothing else is needed because backGame drives every
        // remaining step.
        backgame = true;
    }
    /// <summary>
    /// Grows sibling 4+index toward scale 1 with 0.3 seconds of smoothing. It stops once x is
    /// within 0.01 of 1, so the final scale can sit just under 1.
    /// </summary>
    void UpMenu(int index)
    {
        Transform menu = transform.parent.GetChild(4+index);
        menu.localScale = Vector3.SmoothDamp(menu.localScale, Vector3.one, ref reference, 0.3f);
        if (menu.localScale.x+0.01 > 1)
        {
            upMenu = 0;
        }
    }
    /// <summary>
    /// Shrinks sibling 4+index toward 0 and deactivates it once x drops below 0.01. Closing menu 6
    /// also clears playFab.investmentMessage.
    /// </summary>
    void DownMenu(int index)
    {
        Transform menu = transform.parent.GetChild(4 + index);
        menu.localScale = Vector3.SmoothDamp(menu.localScale, Vector3.zero, ref reference, 0.3f);
        if (menu.localScale.x - 0.01 < 0)
        {
            if (index == 6)
            {
                playFab.investmentMessage = false;
            }
            menu.gameObject.SetActive(false);
            downMenu = 0;
        }
    }
    public void setSignIn()
    {
        // Shows child 8 of sibling 5, the same profile panel that setMenu(1) fills.
        transform.parent.GetChild(5).GetChild(8).gameObject.SetActive(true);
    }
    /// <summary>
    /// Activates sibling 4+index and flags it to grow from its current scale, then fills its
    /// contents for indexes 1 to 4; other indexes are only opened.
    /// </summary>
    public void setMenu(int index)
    {
        upMenu = index;
        transform.parent.GetChild(4 + index).gameObject.SetActive(true);
        switch (index)
        {
            case 1:
                transform.parent.GetChild(5).GetChild(3).GetChild(0).GetComponent<Text>().text = playFab.UserName;
                // Level name is looked up directly by level, so level must be a valid index into
                // levelname.
                transform.parent.GetChild(5).GetChild(3).GetChild(1).GetComponent<Text>().text = "LVL"+level+":"+adjustments.languageMessages.levelname[level];
                string moneyText;
                // Compact money text truncates: for example, 1,234,567 shows "1M", 25,000 shows
                // "25K", and 9,999 shows "9999".
                if (money >= 1000000)
                {
                    moneyText = string.Empty + (int)(money / 1000000) + "M";
                }
                else if (money > 9999)
                {
                    moneyText = string.Empty + (int)(money / 1000) + "K";
                }
                else
                {
                    moneyText = string.Empty + money;
                }
                transform.parent.GetChild(5).GetChild(4).GetChild(1).GetComponent<Text>().text = moneyText;
                // Children 5 and 6 are mutually exclusive: 5 is shown when not logged in, 6 when
                // logged in.
                if (!playFab.loggedIn)
                {
                    transform.parent.GetChild(5).GetChild(5).gameObject.SetActive(true);
                    transform.parent.GetChild(5).GetChild(6).gameObject.SetActive(false);
                }
                else
                {
                    transform.parent.GetChild(5).GetChild(6).gameObject.SetActive(true);
                    transform.parent.GetChild(5).GetChild(5).gameObject.SetActive(false);
                }
                break;
            case 2:
                // Extra ball types unlock at level 3 and level 6. They are only enabled here,
                // never relocked.
                if (level > 2)
                {
                    ball1.interactable = true;
                    lock1.SetActive(false);
                }
                if (level > 5)
                {
                    ball2.interactable = true;
                    lock2.SetActive(false);
                }
                string moneyText2;
                if (money >= 1000000)
                {
                    moneyText2 = string.Empty + (int)(money / 1000000) + "M";
                }
                else if (money > 9999)
                {
                    moneyText2 = string.Empty + (int)(money / 1000) + "K";
                }
                else
                {
                    moneyText2 = string.Empty + money;
                }
                transform.parent.GetChild(6).GetChild(3).GetChild(0).GetComponent<Text>().text = moneyText2;
                for(int i = 0; i < 3; i++)
                {
                    string text;
                    if (ballCounter.ballcount[i] >= 1000000)
                    {
                        text = string.Empty + (int)(ballCounter.ballcount[i] / 1000000) + "M";
                    }
                    else if (ballCounter.ballcount[i] > 9999)
                    {
                        text = string.Empty + (int)(ballCounter.ballcount[i] / 1000) + "K";
                    }
                    else
                    {
                        text = string.Empty + ballCounter.ballcount[i];
                    }

                    transform.parent.GetChild(6).GetChild(4 + i).GetChild(1).GetComponent<Text>().text = "X"+text;
                    Scrollbar slider = transform.parent.GetChild(6).GetChild(4 + i).GetChild(0).GetComponent<Scrollbar>();
                    // 0.5 is the no-change midpoint for ExchangeBall when balls are owned; with
                    // none owned, ExchangeBall uses the whole bar for buying, so it starts at 0.
                    if (ballCounter.ballcount[i] > 0)
                    {
                        slider.value = 0.5f;
                    }
                    else
                    {
                        slider.value = 0;
                    }
                }
                // Staging restarts from the current counts with no coin change, so confirming
                // without moving a scrollbar changes nothing.
                for (int i = 0; i < 6; i++)
                {
                    tempExchange[i] = 0;
                }
                for (int i = 0; i < 3; i++)
                {
                    tempExchange[i] = ballCounter.ballcount[i];
                }
                break;
            case 3:

                // Each stat's distance from its initial value divided by the per-upgrade step
                // gives the steps bought, and /10 maps that to the slider. For example, spawnTime
                // two steps below pachinkoSpawnTime gives 2 and then 0.2. Spawn time and cannon
                // rate subtract current from initial because their upgrades lower them.
                gameUpgarde[0].value = Mathf.RoundToInt(((adjustments.pachinkoSpawnTime - MainControl.spawnTime) / adjustments.pachinkoSpawnTimeUpgrade)) / 10f;
                gameUpgarde[1].value = Mathf.RoundToInt(((MainControl.pachinkoMultiplier - 1) / adjustments.pachinkoMultiUpgrade)) / 10f;
                // UFO chance, pinball amount and bonus ball amount use the raw difference from
                // their initial values without dividing by a step size.
                gameUpgarde[2].value = (MainControl.UFOchance - adjustments.initalUfoChance) / 10f;
                gameUpgarde[3].value = ((MainControl.UfoJP - adjustments.UFOjackpot) / (adjustments.UFOJPupgrade)) / 10f;

                gameUpgarde[4].value = Mathf.RoundToInt(((adjustments.initialCannonRate - MainControl.cannonrate) / adjustments.cannonRateupgarde)) / 10f;
                gameUpgarde[5].value = Mathf.RoundToInt(((MainControl.shootingMultipler - 1) / adjustments.cannonRewardUpgrade)) / 10f;
                gameUpgarde[6].value = (MainControl.pinballAmount - adjustments.initialPinballChance) / 10f;
                gameUpgarde[7].value = ((MainControl.pinBallJP - adjustments.pinballJP) / (adjustments.pinBallJPIncrease)) / 10f;

                gameUpgarde[8].value = (MainControl.bonusBallAmount - adjustments.intialBonusChance) / 10f;
                gameUpgarde[9].value = ((MainControl.bonusJp - adjustments.bonusJP) / (adjustments.bonusJPUpgrade)) / 10f;
                break;
            case 4:
                // Ability sliders use the same steps-over-ten formula on the charge values that
                // addUpgrade raises.
                ability[0].value = Mathf.RoundToInt(((MainControl.doublegunCharge - adjustments.doubgunCharge) / adjustments.doubeGIncrease)) / 10f;
                ability[1].value = Mathf.RoundToInt(((TriggerSlot.slottrickCharge - adjustments.slotTrickCharge) / adjustments.slottrickIncrease)) / 10f;
                ability[2].value = Mathf.RoundToInt(((bumperRepel.sesameOpenCharge - adjustments.seasameopenCharge) / adjustments.seasameIncrease)) / 10f;
                ability[3].value = Mathf.RoundToInt(((eventTrigger.gameStealCharge - adjustments.gameStealCharge) / adjustments.gameStealIncrease)) / 10f;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Recomputes every upgrade and ability slider from the static stats, as cases 3 and 4 of
    /// setMenu do, without opening a menu.
    /// </summary>
    public void GetLevel()
    {
        gameUpgarde[0].value = Mathf.RoundToInt((adjustments.pachinkoSpawnTime - MainControl.spawnTime) / adjustments.pachinkoSpawnTimeUpgrade) / 10f;
        gameUpgarde[1].value = Mathf.RoundToInt(((MainControl.pachinkoMultiplier - 1) / adjustments.pachinkoMultiUpgrade)) / 10f;
        gameUpgarde[2].value = (MainControl.UFOchance - adjustments.initalUfoChance) / 10f;
        gameUpgarde[3].value = (MainControl.UfoJP - adjustments.UFOjackpot) / adjustments.UFOJPupgrade / 10f;

        gameUpgarde[4].value = Mathf.RoundToInt(((adjustments.initialCannonRate - MainControl.cannonrate) / adjustments.cannonRateupgarde)) / 10f;
        gameUpgarde[5].value = Mathf.RoundToInt((MainControl.shootingMultipler - 1) / adjustments.cannonRewardUpgrade) / 10f;
        gameUpgarde[6].value = (MainControl.pinballAmount - adjustments.initialPinballChance) / 10f;
        gameUpgarde[7].value = (MainControl.pinBallJP - adjustments.pinballJP) / adjustments.pinBallJPIncrease/ 10f;

        gameUpgarde[8].value = (MainControl.bonusBallAmount - adjustments.intialBonusChance) / 10f;
        gameUpgarde[9].value = (MainControl.bonusJp - adjustments.bonusJP) / adjustments.bonusJPUpgrade / 10f;

        ability[0].value = Mathf.RoundToInt(((MainControl.doublegunCharge - adjustments.doubgunCharge) / adjustments.doubeGIncrease)) / 10f;
        ability[1].value = Mathf.RoundToInt(((TriggerSlot.slottrickCharge - adjustments.slotTrickCharge) / adjustments.slottrickIncrease)) / 10f;
        ability[2].value = Mathf.RoundToInt(((bumperRepel.sesameOpenCharge - adjustments.seasameopenCharge) / adjustments.seasameIncrease)) / 10f;
        ability[3].value = Mathf.RoundToInt(((eventTrigger.gameStealCharge - adjustments.gameStealCharge) / adjustments.gameStealIncrease)) / 10f;
    }
    public void offMenu(int index)
    {
        // Update shrinks and then deactivates this sub-menu, but only once no grow is in progress.
        downMenu = index;
    }
    public void addAbility(int index)
    {
        // One purchased step. Readers convert back with RoundToInt(value*10) so float drift does
        // not skip a step.
        ability[index].value += 0.1f;
    }
    public void addGame(int index)
    {
        gameUpgarde[index].value += 0.1f;
    }
    /// <summary>
    /// Validates the staged exchange: any negative ball count, or a balance that would go below
    /// zero, rejects it with sound 1 and notice text 2 and leaves everything unchanged.
    /// </summary>
    public void confirmExchange()
    {
        bool result=true;
        for (int i = 0; i < 3; i++)
        {
            if (tempExchange[i] < 0)
            {
                result = false;
            }
        }
        // For example, with money 100 and a staged purchase costing 150, the sum is -50 and the
        // exchange is rejected.
        if (money + tempExchange[3] + tempExchange[4] + tempExchange[5] < 0)
        {
            result = false;
        }
        if (!result)
        {
            uisounds.playUIsound(1);
            notice.SetActive(true);
            notice.transform.GetChild(0).GetComponent<Text>().text = adjustments.languageMessages.noticeString[2];
        }
        else
        {
            // tempExchange slots 0 to 2 are left as they are; they now equal the new counts, so
            // further scrollbar moves stage from this state.
            for (int i = 0; i < 3; i++)
            {
                ballCounter.ballcount[i] = tempExchange[i];
            }
            // All three coin changes are applied at once and then cleared, so a second confirm
            // pays nothing more.
            money = money + tempExchange[3] + tempExchange[4] + tempExchange[5];
            tempExchange[3] = tempExchange[4] = tempExchange[5] = 0;
            uisounds.playUIsound(3);
            notice.SetActive(true);
            notice.transform.GetChild(0).GetComponent<Text>().text = adjustments.languageMessages.noticeString[1];
        }
    }
    /// <summary>
    /// Indexes 1 to 4 are abilities (ability[index-1]) and 5 to 14 are game upgrades
    /// (gameUpgarde[index-5]). The dialog opens and the selection is recorded only while that
    /// slider is below 1.
    /// </summary>
    public void bringOutUpgradeMenu(int index)
    {
        if (index < 5)
        {
            if (ability[index-1].value < 1)
            {
                upgradeSelection = index;
                noticeMenu.SetActive(true);
            }
        }
        else{
            if (gameUpgarde[index-5].value < 1)
            {
                upgradeSelection = index;
                noticeMenu.SetActive(true);
            }
        }
        // The price and description are rebuilt on every call, from the selected slider's current
        // step.
        Text text = noticeMenu.transform.GetChild(0).GetComponent<Text>();
        switch (index)
        {
            case 1:
                // Ability prices are double the table entry for the current step, times discount.
                // For example, ability[0] at 0.3 uses upgradesCost[3]*2*discount and shows the
                // next level as +40% and +80%, from (3+1)*10 and (3+1)*20.
                selectionCost = (int)(adjustments.upgradesCost[Mathf.RoundToInt(ability[0].value * 10)] * 2 * discount);
                text.text = adjustments.languageMessages.abilityString[0] +"\n             +"+ Mathf.RoundToInt(ability[0].value * 10 + 1)* 10 + "%\n"+ adjustments.languageMessages.abilityString[1]+"\n             +"+ Mathf.RoundToInt(ability[0].value * 10 + 1) * 20 + "%\n\n"+ adjustments.languageMessages.abilityString[7] +":     X" + selectionCost;
                break;
            case 2:
                selectionCost = (int)(adjustments.upgradesCost[Mathf.RoundToInt(ability[1].value * 10)] * 2 * discount);
                text.text = adjustments.languageMessages.abilityString[2] + "\n             +" + Mathf.RoundToInt(ability[1].value * 10 + 1) * 10 + "%\n" + adjustments.languageMessages.abilityString[3] + "\n             +" + Mathf.RoundToInt(ability[1].value * 10 + 1) * 20 + "%\n\n" + adjustments.languageMessages.abilityString[7] +":     X" + selectionCost;
                break;
            case 3:
                selectionCost = (int)(adjustments.upgradesCost[Mathf.RoundToInt(ability[2].value * 10)] * 2 * discount);
                text.text = adjustments.languageMessages.abilityString[4] + "\n             +" + Mathf.RoundToInt(ability[2].value * 10 + 1) * 10 + "%\n" + adjustments.languageMessages.abilityString[5] + "\n             +" + Mathf.RoundToInt(ability[2].value * 10 + 1) * 20 + "%\n\n" + adjustments.languageMessages.abilityString[7] + ":     X" + selectionCost;
                break;
            case 4:
                selectionCost = (int)(adjustments.upgradesCost[Mathf.RoundToInt(ability[3].value * 10)] * 2 * discount);
                // This ability has a single effect line; the extra line breaks keep the price on
                // the same row as in the two-line dialogs.
                text.text = adjustments.languageMessages.abilityString[6] + "\n            +" + Mathf.RoundToInt(ability[3].value * 10 + 1) * 10 + "%\n\n\n\n" + adjustments.languageMessages.abilityString[7] + ":     X" + selectionCost;
                break;
            case 5:
                // Game upgrade prices use the table entry for the current step times discount,
                // without doubling.
                selectionCost = (int)(adjustments.upgradesCost[Mathf.RoundToInt(gameUpgarde[0].value * 10)] * discount);
                text.text = adjustments.languageMessages.upgradeString[0] + "\n             +" + Mathf.RoundToInt(gameUpgarde[0].value * 10 + 1) * 5 + "%\n" + adjustments.languageMessages.upgradeString[1] + "\n             +" + Mathf.RoundToInt(gameUpgarde[0].value * 10 + 1) * 5 + "%\n\n" + adjustments.languageMessages.abilityString[7] + ":     X" + selectionCost;
                break;
            case 6:
                selectionCost = (int)(adjustments.upgradesCost[Mathf.RoundToInt(gameUpgarde[1].value * 10)] * discount);
                text.text = adjustments.languageMessages.upgradeString[2]  + "\n             +" + Mathf.RoundToInt(gameUpgarde[1].value * 10 + 1) * 50 + "%\n" + adjustments.languageMessages.upgradeString[3]  + "\n             +" + Mathf.RoundToInt(gameUpgarde[1].value * 10 + 1) * 100 + "%\n\n" + adjustments.languageMessages.abilityString[7] + ":     X" + selectionCost;
                break;
            case 7:
                selectionCost = (int)(adjustments.upgradesCost[Mathf.RoundToInt(gameUpgarde[2].value * 10)] * discount);
                // This upgrade and cases 11 and 13 show a plain count, step+1, rather than a
                // percentage.
                text.text = adjustments.languageMessages.upgradeString[4] + "\n            +" + Mathf.RoundToInt(gameUpgarde[2].value * 10 + 1) + "\n\n\n\n" + adjustments.languageMessages.abilityString[7] + ":     X" + selectionCost;
                break;
            case 8:
                selectionCost = (int)(adjustments.upgradesCost[Mathf.RoundToInt(gameUpgarde[3].value * 10)] * discount);
                text.text = adjustments.languageMessages.upgradeString[5] + "\n            +" + Mathf.RoundToInt(gameUpgarde[3].value * 10 + 1) * 40 + "%\n\n\n\n" + adjustments.languageMessages.abilityString[7] + ":     X" + selectionCost;
                break;
            case 9:
                selectionCost = (int)(adjustments.upgradesCost[Mathf.RoundToInt(gameUpgarde[4].value * 10)] * discount);
                text.text = adjustments.languageMessages.upgradeString[6] + "\n            +" + Mathf.RoundToInt(gameUpgarde[4].value * 10 + 1) * 5 + "%\n" + adjustments.languageMessages.upgradeString[7] +"\n            +" + Mathf.RoundToInt(gameUpgarde[4].value * 10 + 1) * 50 + "%\n\n" + adjustments.languageMessages.abilityString[7] + ":     X" + selectionCost;
                break;
            case 10:
                selectionCost = (int)(adjustments.upgradesCost[Mathf.RoundToInt(gameUpgarde[5].value * 10)] * discount);
                text.text = adjustments.languageMessages.upgradeString[8] + "\n            +" + Mathf.RoundToInt(gameUpgarde[5].value * 10 + 1) * 50 + "%\n\n\n\n" + adjustments.languageMessages.abilityString[7] + ":     X" + selectionCost;
                break;
            case 11:
                selectionCost = (int)(adjustments.upgradesCost[Mathf.RoundToInt(gameUpgarde[6].value * 10)] * discount);
                text.text = adjustments.languageMessages.upgradeString[9] + "\n            +" + Mathf.RoundToInt(gameUpgarde[6].value * 10 + 1)  + "\n\n\n\n" + adjustments.languageMessages.abilityString[7] + ":     X" + selectionCost;
                break;
            case 12:
                selectionCost = (int)(adjustments.upgradesCost[Mathf.RoundToInt(gameUpgarde[7].value * 10)] * discount);
                text.text = adjustments.languageMessages.upgradeString[10]  + "\n            +" + Mathf.RoundToInt(gameUpgarde[7].value * 10 + 1) * 40 + "%\n\n\n\n" + adjustments.languageMessages.abilityString[7] + ":     X" + selectionCost;
                break;
            case 13:
                selectionCost = (int)(adjustments.upgradesCost[Mathf.RoundToInt(gameUpgarde[8].value * 10)] * discount);
                text.text = adjustments.languageMessages.upgradeString[11] + "\n            +" + Mathf.RoundToInt(gameUpgarde[8].value * 10 + 1)  + "\n\n\n\n" + adjustments.languageMessages.abilityString[7] + ":     X" + selectionCost;
                break;
            case 14:
                selectionCost = (int)(adjustments.upgradesCost[Mathf.RoundToInt(gameUpgarde[9].value * 10)] * discount);
                // The first effect grows by 100% per step and the second is a plain count, step+1.
                text.text = adjustments.languageMessages.upgradeString[12] + "\n             +" + Mathf.RoundToInt(gameUpgarde[9].value * 10 + 1) * 100 + "%\n" + adjustments.languageMessages.upgradeString[13] + "\n             +" + Mathf.RoundToInt(gameUpgarde[9].value * 10 + 1) + "\n\n" + adjustments.languageMessages.abilityString[7] + ":     X" + selectionCost;
                break;
            default:
                break;
        }
    }
    public void GameUpgradeCancel()
    {
        // Closes the dialog without touching the recorded selection or price.
        noticeMenu.SetActive(false);
    }
    public void addUpgrade()
    {

        // Closes the dialog first. The purchase goes through when money is at least selectionCost,
        // so a balance exactly equal to the price is enough.
        noticeMenu.SetActive(false);
        if (money >= selectionCost)
        {
            int index = upgradeSelection;
            money -= selectionCost;
            // Each case raises the static stats read by setMenu and GetLevel, then advances the
            // matching slider by one step so the next price and text move up.
            switch (index)
            {
                case 1:
                    MainControl.doublegunCharge += adjustments.doubeGIncrease;
                    // The first three abilities also raise abilityHandler.abilityLevel; the fourth
                    // only raises its charge.
                    abilityHandler.abilityLevel[0] += adjustments.DGDincrease;
                    addAbility(index - 1);
                    break;
                case 2:
                    TriggerSlot.slottrickCharge += adjustments.slottrickIncrease;
                    abilityHandler.abilityLevel[1] += adjustments.sTDincrease;
                    addAbility(index - 1);
                    break;
                case 3:
                    bumperRepel.sesameOpenCharge += adjustments.seasameIncrease;
                    abilityHandler.abilityLevel[2] += adjustments.SODincrease;
                    addAbility(index - 1);
                    break;
                case 4:
                    eventTrigger.gameStealCharge += adjustments.gameStealIncrease;
                    addAbility(index - 1);
                    break;
                case 5:
                    // Spawn time and cannon rate are lowered, which the slider formulas count as
                    // progress because they subtract current from initial.
                    MainControl.spawnTime -= adjustments.pachinkoSpawnTimeUpgrade;
                    MainControl.slotBonusChance -= adjustments.slotbonusUpgrade;
                    addGame(index - 5);
                    break;
                case 6:
                    MainControl.pachinkoMultiplier += adjustments.pachinkoMultiUpgrade;
                    MainControl.jpReward += adjustments.PJPupgarde;
                    addGame(index - 5);
                    break;
                case 7:
                    MainControl.UFOchance += adjustments.UFOchanceUpgarde;
                    addGame(index - 5);
                    break;
                case 8:
                    MainControl.UfoJP += adjustments.UFOJPupgrade;
                    addGame(index - 5);
                    break;
                case 9:
                    MainControl.cannonrate -= adjustments.cannonRateupgarde;
                    MainControl.cannondamage += adjustments.cannonDincrease;
                    addGame(index - 5);
                    break;
                case 10:
                    MainControl.shootingMultipler += adjustments.cannonRewardUpgrade;
                    addGame(index - 5);
                    break;
                case 11:
                    MainControl.pinballAmount += adjustments.pinballChanceUpgrade;
                    addGame(index - 5);
                    break;
                case 12:
                    MainControl.pinBallJP += adjustments.pinBallJPIncrease;
                    pinballMechanism.multipler += adjustments.pinBallMultiplierUpgrade;
                    addGame(index - 5);
                    break;
                case 13:
                    MainControl.bonusBallAmount += adjustments.bonusChanceUpgrade;
                    addGame(index - 5);
                    break;
                case 14:
                    MainControl.bonusJp += adjustments.bonusJPUpgrade;
                    bonusMechanism.topPrice += adjustments.bonusTopUpgrade;
                    addGame(index - 5);
                    break;
                default:
                    break;
            }
        }
        else
        {
            // Not enough coins: plays sound 1 and shows notice text 3, and no stat changes.
            uisounds.playUIsound(1);
            notice.SetActive(true);
            notice.transform.GetChild(0).GetComponent<Text>().text = adjustments.languageMessages.noticeString[3];
        }
    }
    public void ExchangeBall(int index)
    {
        // Scrollbar input is ignored while a sub-menu is still growing.
        if (upMenu == 0)
        {
            Scrollbar slider = transform.parent.GetChild(6).GetChild(4 + index).GetChild(0).GetComponent<Scrollbar>();
            Text text = transform.parent.GetChild(6).GetChild(4 + index).GetChild(1).GetComponent<Text>();
            Text moneyText = transform.parent.GetChild(6).GetChild(3).GetChild(0).GetComponent<Text>();
            // Three modes: below 0.5 with balls owned sells some of them, 0.5 or above buys more,
            // and with none owned the whole bar buys from zero.
            if (slider.value < 0.5f && ballCounter.ballcount[index] > 0)
            {
                // Kept balls scale from 0 to the current count. For example, 200 balls with the
                // bar at 0.25 keeps 100.
                int value = (int)(slider.value * 2 * ballCounter.ballcount[index]);
                string result;
                if (Mathf.Abs(value) >= 1000000)
                {
                    result = string.Empty + (int)(value / 1000000) + "M";
                }
                else if (Mathf.Abs(value) > 9999)
                {
                    result = string.Empty + (int)(value / 1000) + "K";
                }
                else
                {
                    result = string.Empty + value;
                }
                text.text = "X" + result;

                // Available coins include the other rows' staged changes but not this row's own,
                // so moving the same bar again replaces its earlier stage instead of adding to it.
                long moneyValue = (money + tempExchange[3] + tempExchange[4] + tempExchange[5] - tempExchange[3 + index]) + (int)((ballCounter.ballcount[index] - value) * exchangeRate[index]);
                string mResult;
                if (Mathf.Abs(moneyValue) >= 1000000)
                {
                    mResult = string.Empty + (int)(moneyValue / 1000000) + "M";
                }
                else if (Mathf.Abs(moneyValue) > 9999)
                {
                    mResult = string.Empty + (int)(moneyValue / 1000) + "K";
                }
                else
                {
                    mResult = string.Empty + moneyValue;
                }
                moneyText.text = mResult;

                tempExchange[index] = value;
                // The coin gain is truncated, so small sales can pay nothing; for example, 5 balls
                // at rate 0.1 give 0.5, which becomes 0.
                tempExchange[3 + index] = (int)((ballCounter.ballcount[index] - value) * exchangeRate[index]);
            }
            else if (slider.value >= 0.5f && ballCounter.ballcount[index] > 0)
            {
                // Bought balls scale with what the remaining coins can pay. For example, 200
                // balls, the bar at 0.75, 1000 available coins and rate 10 give 200 + 0.5*1000/10
                // = 250.
                int value = (int)(ballCounter.ballcount[index] + (slider.value - 0.5f) * 2 * (money + tempExchange[3] + tempExchange[4] + tempExchange[5] - tempExchange[3 + index]) / exchangeRate[index]);
                string result;
                if (Mathf.Abs(value) >= 1000000)
                {
                    result = string.Empty + (int)(value / 1000000) + "M";
                }
                else if (Mathf.Abs(value) > 9999)
                {
                    result = string.Empty + (int)(value / 1000) + "K";
                }
                else
                {
                    result = string.Empty + value;
                }
                text.text = "X" + result;

                // Continuing that example, 50 extra balls at rate 10 cost 500, so the displayed
                // balance is 500.
                long moneyValue = money + tempExchange[3] + tempExchange[4] + tempExchange[5] - tempExchange[3 + index] - (int)((value - ballCounter.ballcount[index]) * exchangeRate[index]);
                string mResult;
                if (Mathf.Abs(moneyValue) >= 1000000)
                {
                    mResult = string.Empty + (int)(moneyValue / 1000000) + "M";
                }
                else if (Mathf.Abs(moneyValue) > 9999)
                {
                    mResult = string.Empty + (int)(moneyValue / 1000) + "K";
                }
                else
                {
                    mResult = string.Empty + moneyValue;
                }
                moneyText.text = mResult;

                tempExchange[index] = value;
                // Purchases are stored as a negative coin change for confirmExchange to add to
                // money.
                tempExchange[3 + index] = -(int)((value - ballCounter.ballcount[index]) * exchangeRate[index]);
            }
            else
            {
                // With no balls owned, the full bar converts all available coins at this type's
                // rate; for example, the bar at 0.5 with 1000 coins at rate 1 stages 500 balls for
                // 500 coins.
                int value = (int)(slider.value * (money + tempExchange[3] + tempExchange[4] + tempExchange[5] - tempExchange[3 + index]) / exchangeRate[index]);
                string result;
                if (Mathf.Abs(value) >= 1000000)
                {
                    result = string.Empty + (int)(value / 1000000) + "M";
                }
                else if (Mathf.Abs(value) > 9999)
                {
                    result = string.Empty + (int)(value / 1000) + "K";
                }
                else
                {
                    result = string.Empty + value;
                }
                text.text = "X" + result;
                long moneyValue = (money + tempExchange[3] + tempExchange[4] + tempExchange[5] - tempExchange[3 + index]) - (int)(value * exchangeRate[index]);
                string mResult;
                // The displayed values can be negative, so the unit thresholds compare the
                // absolute value.
                if (Mathf.Abs(moneyValue) >= 1000000)
                {
                    mResult = string.Empty + (int)(moneyValue / 1000000) + "M";
                }
                else if (Mathf.Abs(moneyValue) > 9999)
                {
                    mResult = string.Empty + (int)(moneyValue / 1000) + "K";
                }
                else
                {
                    mResult = string.Empty + moneyValue;
                }
                moneyText.text = mResult;

                tempExchange[index] = value;
                tempExchange[3 + index] = -(int)(value * exchangeRate[index]);
            }
        }
    }
    // Use this for initialization
    void Start () {
	}
	
}
