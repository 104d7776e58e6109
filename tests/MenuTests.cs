/*
 * Drives the menu screens through the example's typed commands (click, drop, key, wait) and
 * through PlayerPrefs seeded before StartGame, then reads labels, shown flags, sprites and saved
 * prefs back. Small helpers walk named child paths to UILabel text or activeSelf, read a ship
 * slot's sprite, collect popup messages, restart the app, enter play, and force a death with
 * chosen earnings and score. Prefs are set before StartGame because the menus read them as they
 * come up. Die fills DataObject's run totals before raising PLAYER_DEAD so the dead screen shows
 * them.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Find&lt;T&gt;(n) picks the n-th active instance, so slot numbers here are positions, not ids:
/// weapon position 1 is weapon 2 and body position 1 is body 2.
/// </summary>
public class MenuTests : GameTest
{
    // UIWeaponBase 6 and 7 are the ship's slots 1 and 2 (0..5 belong to the body list's pictures).
    const int ShipSlot1 = 6;
    const int ShipSlot2 = 7;

    /// <summary>
    /// Walks a slash-separated path one direct child at a time, taking the first child of each
    /// name; a missing name throws from First and fails the test.
    /// </summary>
    static Transform Child(Component c, string path)
    {
        Transform t = c.transform;
        foreach (string name in path.Split('/'))
            t = t.Cast<Transform>().First(x => x.name == name);
        return t;
    }

    /// <summary>
    /// UILabel text, so numbers are compared as strings.
    /// </summary>
    static string Text(Component c, string path)
    {
        return Child(c, path).GetComponent<UILabel>().text;
    }

    /// <summary>
    /// activeSelf is the object's own flag, so a child hidden only by its parent still counts as
    /// shown.
    /// </summary>
    static bool Shown(Component c, string path)
    {
        return Child(c, path).gameObject.activeSelf;
    }

    static string Sprite(int slot)
    {
        // Empty ship slots show box_fill in these tests.
        return Find<UIWeaponBase>(slot).GetComponent<UISprite>().spriteName;
    }

    static string[] Popups()
    {
        // FindObjectsOfType gives no set order; the tests that expect several popups compare
        // identical messages.
        return Object.FindObjectsOfType<UIPopup>().Select(p => Text(p, "Container/Msg")).ToArray();
    }

    /// <summary>
    /// Unlike the test setup, this does not delete PlayerPrefs, so saved progress carries into the
    /// fresh start.
    /// </summary>
    static void Restart()
    {
        Application.Quit();
        Engine.Reset();
        StartGame();
    }

    static void Play()
    {
        Type("click UIMain OnClickPlay", "wait 1");
    }

    /// <summary>
    /// Die(50, 40) shows 50 coins earned and a score of 40 on the dead screen after 0.1 s.
    /// </summary>
    static UIDead Die(int earned, int score)
    {
        DataObject.Instance.CurrentGetCoin = earned;
        DataObject.Instance.CurrentScore = score;
        MyEventManager.Instance.TriggerEvent(MyEventManager.MyEventType.PLAYER_DEAD, new MyEventData());
        Engine.Run(0.1f);
        return Find<UIDead>();
    }

    [Fact]
    public void Job01_IntroLoadsGameWithMainMenuAndMusic()
    {
        Scenes.Start();
        // At 1.4 s the intro and resource manager exist but no GameManager; 0.2 s more swaps the
        // intro for the main menu playing bgm_main.
        Engine.Run(1.4f);
        Assert.NotNull(Object.FindObjectOfType<Intro>());
        Assert.NotNull(Object.FindObjectOfType<GameResourceManager>());
        Assert.Null(Object.FindObjectOfType<GameManager>());

        Engine.Run(0.2f);

        Assert.Null(Object.FindObjectOfType<Intro>());
        Assert.NotNull(Object.FindObjectOfType<UIMain>());
        Assert.Equal(GameSoundManager.GameMusic.bgm_main, Object.FindObjectOfType<GameSoundManager>().GetLastMusicId());
    }

    [Fact]
    public void Job02_MainMenuShowsProgressSlotsAndLastBody()
    {
        PlayerPrefs.SetInt("COIN", 1234);
        PlayerPrefs.SetInt("SCORE", 567);
        PlayerPrefs.SetInt("weapon_2", 3);
        // LAST_WEAPON keys end in slot then body (LAST_WEAPON12 is slot 1 of body 2, LAST_WEAPON22
        // slot 2), so this puts weapon 2, drawn as weapon_m3, in slot 1 of body 1.
        PlayerPrefs.SetInt("LAST_WEAPON11", 2);
        StartGame();

        UIMain main = Find<UIMain>();
        Assert.Equal("567", Text(main, "Score"));
        Assert.Equal("1234", Text(main, "Coin"));
        Assert.True(Shown(main, "Tuto"));
        UISlotStationBody body2 = Find<UISlotStationBody>(1);
        // Body 2 is locked, so Dim shows, with 150 hp and price 2000; position 0 is owned from the
        // start.
        Assert.Equal(new[] { "150", "2000" }, new[] { Text(body2, "Hp"), Text(body2, "Price") });
        Assert.True(Shown(body2, "Dim"));
        Assert.False(Shown(Find<UISlotStationBody>(0), "Dim"));
        // M3 at level 3: price 500 + 3 * 100, damage 8 + 3 * 2.
        UISlotStationWeapon m3 = Find<UISlotStationWeapon>(1);
        Assert.Equal(new[] { "3", "800", "Atk", "14" }, new[] { Text(m3, "Level"), Text(m3, "Price"), Text(m3, "LbAtk"), Text(m3, "Atk") });
        Assert.False(Shown(m3, "Lock"));
        Assert.True(Shown(m3, "Upgrade"));
        // Position 9 is weapon 10; unowned, its level is hidden and its stat label reads Time
        // instead of Atk.
        UISlotStationWeapon mg = Find<UISlotStationWeapon>(9);
        Assert.Equal(new[] { "4000", "Time" }, new[] { Text(mg, "Price"), Text(mg, "LbAtk") });
        Assert.True(Shown(mg, "Lock"));
        Assert.False(Shown(mg, "Level"));
        // The ship picture is the last used body, body 1 by default.
        Assert.Equal("body_w1(Clone)", Child(main, "PlayerBodyPos").GetChild(0).name);
        Assert.Equal("weapon_m3", Sprite(ShipSlot1));
    }

    [Fact]
    public void Job03_BodySlotBuysOrSelects()
    {
        PlayerPrefs.SetInt("COIN", 2000);
        StartGame();

        // Body 2 costs 2000, exactly the coins held, so buying leaves 0 and also selects it as
        // LAST_BODY.
        Type("click UISlotStationBody OnClickBody 1");

        Assert.Equal(0, DataObject.Instance.coin);
        Assert.Equal("0", Text(Find<UIMain>(), "Coin"));
        Assert.True(DataObject.Instance.IsOpenBody(2));
        Assert.False(Shown(Find<UISlotStationBody>(1), "Dim"));
        Assert.Equal(2, PlayerPrefs.GetInt("LAST_BODY"));
        Assert.Equal("body_w2(Clone)", Child(Find<UIMain>(), "PlayerBodyPos").GetChild(0).name);
        Assert.Empty(Popups());
    }

    [Fact]
    public void Job04_WeaponSlotUnlocksThenUpgrades()
    {
        PlayerPrefs.SetInt("COIN", 1100);
        StartGame();

        // Unlocking weapon 2 costs 500 of the 1100, leaving 600, and enables its drag item.
        Type("click UISlotStationWeapon OnClickWeapon 1");
        Assert.Equal(600, DataObject.Instance.coin);
        Assert.Equal(1, DataObject.Instance.GetWeaponLevel(2));
        Assert.False(Shown(Find<UISlotStationWeapon>(1), "Lock"));
        Assert.True(Find<UIWeaponDragDrop>(1).enabled);

        // Level 1 pays GetPrice(1) = 600; level 2 shows price 700 and damage 8 + 2 * 2.
        Type("click UISlotStationWeapon OnClickWeapon 1");
        UISlotStationWeapon m3 = Find<UISlotStationWeapon>(1);
        Assert.Equal(0, DataObject.Instance.coin);
        Assert.Equal(2, DataObject.Instance.GetWeaponLevel(2));
        Assert.Equal(new[] { "2", "700", "12" }, new[] { Text(m3, "Level"), Text(m3, "Price"), Text(m3, "Atk") });
        Assert.Equal("0", Text(Find<UIMain>(), "Coin"));
    }

    [Fact]
    public void Job05_DroppedWeaponIsSavedAndShownOnShip()
    {
        StartGame();

        // Drag item 0 is weapon 1; dropping it on ship slot 1 saves it under LAST_WEAPON11 and
        // changes the slot's sprite.
        Type("drop UIWeaponDragDrop 0 UIWeaponBase " + ShipSlot1);

        Assert.Equal(1, PlayerPrefs.GetInt("LAST_WEAPON11"));
        Assert.Equal("weapon_m1", Sprite(ShipSlot1));
    }

    [Fact]
    public void Job06_ClickOnShipSlotEmptiesIt()
    {
        PlayerPrefs.SetInt("LAST_WEAPON11", 1);
        StartGame();
        Assert.Equal("weapon_m1", Sprite(ShipSlot1));

        // UIBody 3 is the ship's (0..2 are the body list's pictures).
        Type("click UIBody OnClickWeapon1 3");

        Assert.Equal("box_fill", Sprite(ShipSlot1));
        // Emptying stores 0 rather than deleting the key; a deleted key would read as the -1
        // default.
        Assert.Equal(0, PlayerPrefs.GetInt("LAST_WEAPON11", -1));
    }

    [Fact]
    public void Job07_ShopListsBodiesAndSlidesBackToMainMenu()
    {
        StartGame();

        // 0.1 s after the click the shop has replaced the main menu and lists three bodies.
        Type("click UIMain OnClickShop", "wait 0.1");
        Assert.Null(Object.FindObjectOfType<UIMain>());
        Assert.Equal(3, Object.FindObjectsOfType<UISlotShopBody>().Length);
        UISlotShopBody body3 = Find<UISlotShopBody>(2);
        // Hp reads as current/max here.
        Assert.Equal(new[] { "5000", "200/200" }, new[] { Text(body3, "Price"), Text(body3, "Hp") });

        Type("click UIShop OnClickClose", "wait 0.25");
        // 0.25 s after closing, the container sits between -899 and -1 on x, partway through its
        // slide, and the main menu is not back yet.
        Assert.InRange(Child(Find<UIShop>(), "Container").localPosition.x, -899f, -1f);
        Assert.Null(Object.FindObjectOfType<UIMain>());

        // 0.6 s after closing, the shop is gone and the main menu has returned.
        Type("wait 0.35");
        Assert.Null(Object.FindObjectOfType<UIShop>());
        Assert.NotNull(Object.FindObjectOfType<UIMain>());
    }

    [Fact]
    public void Job16_DeadScreenShowsRunAndGoesHome()
    {
        PlayerPrefs.SetInt("COIN", 100);
        StartGame();
        Play();

        UIDead dead = Die(50, 40);

        // Coin shows the 100 held before the run, GetCoin the 50 earned, and the 40 score is saved
        // as best.
        Assert.Equal(new[] { "100", "40", "50" }, new[] { Text(dead, "Coin"), Text(dead, "Score"), Text(dead, "GetCoin") });
        Assert.Equal(40, PlayerPrefs.GetInt("SCORE"));
        // The label's first character is dropped and one subtracted to get the multiplier: a label
        // number of 3 gives n = 2, so AdCoin must read 50 * 2 = 100.
        int n = int.Parse(Text(dead, "BtnAD/X").Substring(1)) - 1;
        Assert.InRange(n, 1, 3);
        Assert.Equal((50 * n).ToString(), Text(dead, "BtnAD/AdCoin"));
        Assert.True(Shown(dead, "BtnAD"));
        Assert.False(Shown(dead, "OffAD"));

        Type("click UIDead OnClickHome", "wait 0.1");
        Assert.Null(Object.FindObjectOfType<UIDead>());
        Assert.NotNull(Object.FindObjectOfType<UIMain>());
    }

    [Fact]
    public void Job17_BackKeyTwiceQuits()
    {
        StartGame();

        // The first Escape only logs the exit hint; a second Escape a second later requests quit.
        Assert.Contains("Press the back key once more to exit.", Logged(() => Type("key Escape")));
        Assert.False(Engine.QuitRequested);

        Type("wait 1", "key Escape");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void BodySlotSelectsOwnedAndRefusesOneCoinShort()
    {
        // 1999 is one coin short of body 2's 2000; body 3 is already owned.
        PlayerPrefs.SetInt("COIN", 1999);
        PlayerPrefs.SetInt("body_3", 1);
        StartGame();

        // Position 2 is body 3, owned, so the click selects it at no charge.
        Type("click UISlotStationBody OnClickBody 2");
        Assert.Equal(3, PlayerPrefs.GetInt("LAST_BODY"));
        Assert.Equal("body_w3(Clone)", Child(Find<UIMain>(), "PlayerBodyPos").GetChild(0).name);
        Assert.Empty(Popups());

        // Refused with a popup: nothing is bought or selected and the saved coins stay at 1999.
        Type("click UISlotStationBody OnClickBody 1");
        Assert.Equal(new[] { "There is not enough coin." }, Popups());
        Assert.False(DataObject.Instance.IsOpenBody(2));
        Assert.True(Shown(Find<UISlotStationBody>(1), "Dim"));
        Assert.Equal(3, PlayerPrefs.GetInt("LAST_BODY"));
        Assert.Equal(1999, DataObject.Instance.coin);
        Assert.Equal(1999, PlayerPrefs.GetInt("COIN"));
    }

    [Fact]
    public void WeaponSlotRefusesOneCoinShort()
    {
        PlayerPrefs.SetInt("COIN", 499);
        // M1 at level 8 upgrades for 100 + 8 * 50 = 500, M3 unlocks for 500.
        PlayerPrefs.SetInt("weapon_1", 8);
        StartGame();

        // Both clicks cost 500 against 499, so each adds one refusal popup and neither weapon
        // changes.
        Type("click UISlotStationWeapon OnClickWeapon 0", "click UISlotStationWeapon OnClickWeapon 1");

        Assert.Equal(new[] { "There is not enough coin.", "There is not enough coin." }, Popups());
        Assert.Equal(8, DataObject.Instance.GetWeaponLevel(1));
        Assert.Equal("8", Text(Find<UISlotStationWeapon>(0), "Level"));
        Assert.False(DataObject.Instance.IsOpenWeapon(2));
        Assert.True(Shown(Find<UISlotStationWeapon>(1), "Lock"));
        Assert.False(Find<UIWeaponDragDrop>(1).enabled);
        Assert.Equal(499, DataObject.Instance.coin);
    }

    [Fact]
    public void WeaponWithoutDamageUpDoesNotUpgrade()
    {
        PlayerPrefs.SetInt("COIN", 100000);
        // Weapon 10 owned at level 1: with plenty of coins the click still neither levels it nor
        // charges nor shows a popup.
        PlayerPrefs.SetInt("weapon_10", 1);
        StartGame();
        Assert.False(Shown(Find<UISlotStationWeapon>(9), "Upgrade"));

        Type("click UISlotStationWeapon OnClickWeapon 9");

        Assert.Equal(1, DataObject.Instance.GetWeaponLevel(10));
        Assert.Equal("1", Text(Find<UISlotStationWeapon>(9), "Level"));
        Assert.Equal(100000, DataObject.Instance.coin);
        Assert.Empty(Popups());
    }

    [Fact]
    public void PopupIsKoreanOnKoreanSystem()
    {
        StartGame();
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            // Prefs are cleared, so there are no coins and all three clicks are refused; the
            // culture is changed only around them and restored in finally so later tests keep
            // theirs.
            CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
            Type("click UISlotStationBody OnClickBody 1", "click UISlotStationWeapon OnClickWeapon 1", "click UISlotStationWeapon OnClickWeapon 0");
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }

        Assert.Equal(new[] { "코인이 부족합니다.", "코인이 부족합니다.", "코인이 부족합니다." }, Popups());
    }

    [Fact]
    public void LockedWeaponDoesNotDrag()
    {
        StartGame();

        // Item 1 is weapon 2, still locked, so the drop leaves the slot empty and the item where
        // it was.
        Type("drop UIWeaponDragDrop 1 UIWeaponBase " + ShipSlot1);

        Assert.Equal(0, PlayerPrefs.GetInt("LAST_WEAPON11", 0));
        Assert.Equal("box_fill", Sprite(ShipSlot1));
        Assert.NotNull(Find<UIWeaponDragDrop>(1));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void DropElsewherePutsWeaponBack(bool overMenu)
    {
        StartGame();
        UIWeaponDragDrop item = Find<UIWeaponDragDrop>(0);
        Transform parent = item.transform.parent;
        Vector3 position = item.transform.localPosition;

        // The hovered object is where the drop lands: the main menu or nothing, never a weapon
        // slot.
        UICamera.hoveredObject = overMenu ? Find<UIMain>().gameObject : null;
        item.gameObject.SendMessage("OnDragStart");
        // Moved by hand as a drag would, so the test shows drag end restores both parent and local
        // position.
        item.transform.parent = Find<UIMain>().transform;
        item.transform.localPosition = new Vector3(300f, 200f, 0f);
        item.gameObject.SendMessage("OnDragEnd");
        // Cleared because hoveredObject is static and would leak into later tests.
        UICamera.hoveredObject = null;
        Engine.Step();

        Assert.True(item);
        Assert.Same(parent, item.transform.parent);
        Assert.Equal(position, item.transform.localPosition);
        Assert.Equal(0, PlayerPrefs.GetInt("LAST_WEAPON11", 0));
    }

    [Fact]
    public void DropMovesWeaponFromOtherSlotOfSameBody()
    {
        PlayerPrefs.SetInt("body_2", 1);
        PlayerPrefs.SetInt("LAST_BODY", 2);
        // Body 2 is owned and last used, with weapon 1 already in its slot 1.
        PlayerPrefs.SetInt("LAST_WEAPON12", 1);
        StartGame();
        Assert.Equal("weapon_m1", Sprite(ShipSlot1));

        // Dropping weapon 1 into slot 2 clears slot 1 to 0 and saves it as LAST_WEAPON22, so one
        // weapon never fills both slots.
        Type("drop UIWeaponDragDrop 0 UIWeaponBase " + ShipSlot2);

        Assert.Equal("box_fill", Sprite(ShipSlot1));
        Assert.Equal("weapon_m1", Sprite(ShipSlot2));
        Assert.Equal(0, PlayerPrefs.GetInt("LAST_WEAPON12", -1));
        Assert.Equal(1, PlayerPrefs.GetInt("LAST_WEAPON22"));
    }

    [Fact]
    public void FirstDropEndsTutorialForGood()
    {
        StartGame();
        Assert.True(Shown(Find<UIMain>(), "Tuto"));

        Type("drop UIWeaponDragDrop 0 UIWeaponBase " + ShipSlot1);
        Assert.Equal(1, PlayerPrefs.GetInt("TUTO"));
        Assert.False(Shown(Find<UIMain>(), "Tuto"));

        // Restart keeps PlayerPrefs, so the saved TUTO flag keeps the tutorial hidden after a
        // fresh start.
        Restart();
        Assert.False(Shown(Find<UIMain>(), "Tuto"));
    }

    [Fact]
    public void DeadScreenAdPaysOnlyWhenRewarded()
    {
        PlayerPrefs.SetInt("COIN", 100);
        StartGame();
        Play();
        UIDead dead = Die(50, 0);
        // Read from the label so the test holds for whichever multiplier was chosen.
        int amount = int.Parse(Text(dead, "BtnAD/AdCoin"));

        // Without a rewarded answer from the ads service the click pays nothing and the button
        // stays.
        Type("click UIDead OnClickAD");
        Assert.Equal(100, DataObject.Instance.coin);
        Assert.True(Shown(dead, "BtnAD"));

        // Once rewards are answered, the click pays the shown amount, saves it, and swaps BtnAD
        // for OffAD showing that amount.
        Object.FindObjectOfType<GoogleAdsService>().AnswerRewards(true);
        Type("click UIDead OnClickAD");
        Assert.Equal(100 + amount, DataObject.Instance.coin);
        Assert.Equal(100 + amount, PlayerPrefs.GetInt("COIN"));
        Assert.Equal((100 + amount).ToString(), Text(dead, "Coin"));
        Assert.False(Shown(dead, "BtnAD"));
        Assert.True(Shown(dead, "OffAD"));
        Assert.Equal(amount.ToString(), Text(dead, "OffAD/AdCoin"));
    }

    [Fact]
    public void DeadScreenWithoutEarningsHidesAdAndKeepsBestScore()
    {
        PlayerPrefs.SetInt("SCORE", 500);
        StartGame();
        Play();

        // Zero earnings hide both ad buttons; the run's 40 is shown but the saved best of 500
        // stays.
        UIDead dead = Die(0, 40);

        Assert.False(Shown(dead, "BtnAD"));
        Assert.False(Shown(dead, "OffAD"));
        Assert.Equal("40", Text(dead, "Score"));
        Assert.Equal(500, DataObject.Instance.score);
        Assert.Equal(500, PlayerPrefs.GetInt("SCORE"));
    }

    [Fact]
    public void StartPlaysAgainAndEveryThirdDeathRequestsInterstitial()
    {
        StartGame();
        Play();
        string[] logs = new string[3];
        for (int i = 0; i < 3; i++)
        {
            // Deaths after the first follow OnClickStart, which must bring back the play screen
            // and a ship.
            if (i > 0)
            {
                Type("click UIDead OnClickStart", "wait 1");
                Assert.Null(Object.FindObjectOfType<UIDead>());
                Assert.NotNull(Object.FindObjectOfType<UIPlay>());
                Assert.NotNull(Object.FindObjectOfType<PlayerControl>());
            }
            // Only output from each death is captured, so the interstitial request is tied to that
            // death.
            logs[i] = Logged(() => Die(0, 0));
        }

        // Only the third death logs the request.
        Assert.Equal(new[] { false, false, true }, logs.Select(l => l.Contains("interstitial requested")).ToArray());
    }

    [Fact]
    public void BackKeyAfterTwoSecondsShowsToastAgain()
    {
        StartGame();
        // 2.5 s after the first press the window has passed, so the next press shows the hint
        // again instead of quitting.
        Type("key Escape", "wait 2.5");

        string log = Logged(() => Type("key Escape"));

        Assert.Contains("Press the back key once more to exit.", log);
        Assert.False(Engine.QuitRequested);
    }
}
