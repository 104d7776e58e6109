/*
 * Checks that coins, score, the tutorial flag, unlocks, weapon levels and the loadout are kept in
 * PlayerPrefs and survive a restart, that a first run opens only body 1 and weapon 1, and that
 * ResetData clears progress. Restart quits, resets the engine and starts the game again, so
 * anything still shown afterwards has to come back from the stored prefs. Lines counts the lines
 * of the show dump that contain a given fragment.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ProgressTests : GameTest
{
    static void Restart()
    {
        Application.Quit();
        Engine.Reset();
        StartGame();
    }

    /// <summary>
    /// Each line of the show dump is one labelled element, so counting lines counts matching
    /// elements.
    /// </summary>
    static int Lines(string shown, string part)
    {
        return shown.Split('\n').Count(line => line.Contains(part));
    }

    [Fact]
    public void Job18_ProgressSurvivesRestart()
    {
        PlayerPrefs.SetInt("COIN", 3500);
        StartGame();
        // Body 2 for 2000, M3 unlocked for 500 and raised to level 2 for 600: 400 left.
        Type("click UISlotStationBody OnClickBody 1",
            "click UISlotStationWeapon OnClickWeapon 1",
            "click UISlotStationWeapon OnClickWeapon 1",
            // UIWeaponBase 7 is slot 2 of the ship, now body 2 (0..5 are the body list's pictures).
            "drop UIWeaponDragDrop 1 UIWeaponBase 7");
        // The score is set directly because no round is played.
        DataObject.Instance.SetScore(300);

        Restart();

        string shown = Type("show");
        Assert.Contains("UIMain(Clone)/Coin: 400", shown);
        Assert.Contains("UIMain(Clone)/Score: 300", shown);
        Assert.DoesNotContain("UIMain(Clone)/Tuto", shown);
        Assert.Contains("UIMain(Clone)/PlayerBodyPos/body_w2(Clone)/W2: weapon_m3", shown);
        // After the purchases, exactly one body slot shows dim, nine weapon slots show a lock, and
        // one weapon slot shows level 2.
        Assert.Equal(1, Lines(shown, "UISlotStationBody(Clone)/Dim: dim"));
        Assert.Equal(9, Lines(shown, "UISlotStationWeapon(Clone)/Lock: lock"));
        Assert.Equal(1, Lines(shown, "UISlotStationWeapon(Clone)/Level: 2"));
    }

    [Fact]
    public void FirstRunOpensBody1AndWeapon1Only()
    {
        StartGame();

        Assert.Equal(1, PlayerPrefs.GetInt("body_1"));
        Assert.Equal(1, PlayerPrefs.GetInt("weapon_1"));
        Assert.Equal(0, PlayerPrefs.GetInt("body_2"));
        Assert.Equal(0, PlayerPrefs.GetInt("weapon_2"));
        Assert.Equal(1, DataObject.Instance.GetLastBodyId());
    }

    [Fact]
    public void ResetDataClearsProgress()
    {
        PlayerPrefs.SetInt("COIN", 900);
        PlayerPrefs.SetInt("SCORE", 50);
        PlayerPrefs.SetInt("TUTO", 1);
        PlayerPrefs.SetInt("body_3", 1);
        PlayerPrefs.SetInt("weapon_1", 5);
        PlayerPrefs.SetInt("weapon_4", 2);
        PlayerPrefs.SetInt("LAST_BODY", 3);
        PlayerPrefs.SetInt("LAST_WEAPON13", 4);
        StartGame();

        DataObject.Instance.ResetData();

        // ResetData stores 0 for body_1 at once, since the default of -1 is not returned, and
        // stores 1 for weapon_1.
        Assert.Equal(0, PlayerPrefs.GetInt("body_1", -1));
        Assert.Equal(1, PlayerPrefs.GetInt("weapon_1"));
        Restart();
        // The next start opens body 1 again.
        Assert.Equal(1, PlayerPrefs.GetInt("body_1"));
        // These keys read 0 rather than the default of -1, so the reset leaves them stored as zero
        // rather than absent.
        Assert.Equal(0, PlayerPrefs.GetInt("body_3", -1));
        Assert.Equal(0, PlayerPrefs.GetInt("weapon_4", -1));
        Assert.Equal(0, PlayerPrefs.GetInt("LAST_WEAPON13", -1));
        string shown = Type("show");
        Assert.Contains("UIMain(Clone)/Coin: 0", shown);
        Assert.Contains("UIMain(Clone)/Score: 0", shown);
        Assert.Contains("UIMain(Clone)/Tuto: tuto", shown);
        Assert.Contains("UIMain(Clone)/PlayerBodyPos/body_w1(Clone)/W1: box_fill", shown);
    }
}
