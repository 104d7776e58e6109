/*
 * Checks the game's data layer. This covers the tables loaded from resources, how DataObject
 * expands stage rows into enemies and finds edge points, and GameOption saving through
 * PlayerPrefs. It also covers the MyEventManager listener lists, the two timers and the weapon,
 * item and body lookups. Several tests add rows to or clear the static tables, save options or
 * change the culture. Dispose therefore reloads every table, deletes the saved preferences and
 * re-reads the options, putting the statics back for the next test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using CYVATIX.TBL;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using MoveType = MoveOnPathScript.EnemyMoveType;

public class DataTests : GameTest
{
    public override void Dispose()
    {
        // Order matters: the preferences are deleted before GameOption.Init, so Init falls back to
        // the defaults rather than to values a test saved.
        new TableManager().LoadFromResources();
        PlayerPrefs.DeleteAll();
        GameOption.Init();
        base.Dispose();
    }

    /// <summary>
    /// Writes the five option statics directly, without saving them.
    /// </summary>
    static void SetOptions(int music, int sound, bool vibrate, bool tutorial, string language)
    {
        GameOption.musicVolume = music;
        GameOption.soundVolume = sound;
        GameOption.vibrate = vibrate;
        GameOption.tutorial = tutorial;
        GameOption.gameLanguage = language;
    }

    static void AssertOptions(int music, int sound, bool vibrate, bool tutorial, string language)
    {
        Assert.Equal(music, GameOption.musicVolume);
        Assert.Equal(sound, GameOption.soundVolume);
        Assert.Equal(vibrate, GameOption.vibrate);
        Assert.Equal(tutorial, GameOption.tutorial);
        Assert.Equal(language, GameOption.gameLanguage);
    }

    [Fact]
    public void Job20_GetStageExpandsRowsIntoEnemies()
    {
        // Stage 2's rows expand to one enemy per appearance, numbered 0 to 5 across the rows; the
        // last is the boss with 100 hp.
        List<TBEnemy> wave = DataObject.Instance.GetStage(2);

        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, wave.ConvertAll(e => e.id));
        Assert.Equal("E_Dozen", wave[3].prefab);
        Assert.Equal(MoveType.MOVE_NO_PATH, wave[4].move_type);
        Assert.Equal("E_Boss", wave[5].prefab);
        Assert.Equal(100, wave[5].hp);
    }

    [Fact]
    public void GetStage_DelaysModelsPathsAndRotation()
    {
        List<TBEnemy> two = DataObject.Instance.GetStage(2);
        List<TBEnemy> three = DataObject.Instance.GetStage(3);

        // The first three share a 0.5 s delay and path_loop with a model from two bug prefabs, the
        // next two get a delay from 0.5 to 1.5, and the boss turns only on its second path, which
        // is one of two.
        Assert.All(two.GetRange(0, 3), e =>
        {
            Assert.Equal(0.5f, e.delay);
            Assert.Contains(e.prefab, new[] { "E_Bug01", "E_Bug02" });
            Assert.Equal("path_loop", e.path1);
            Assert.True(e.path1Rotation);
            Assert.Null(e.path2);
        });
        Assert.All(two.GetRange(3, 2), e => Assert.InRange(e.delay, 0.5f, 1.5f));
        Assert.False(two[5].path1Rotation);
        Assert.True(two[5].path2Rotation);
        Assert.Contains(two[5].path2, new[] { "path_r01", "path_r02" });
        Assert.Equal(new[] { "path_i01", "path_i02", "path_i03" }, three.GetRange(0, 3).ConvertAll(e => e.path1));
        Assert.All(three.GetRange(0, 3), e => Assert.Equal(1f, e.delay));
        // A stage with no rows gives an empty list, not null.
        Assert.Empty(DataObject.Instance.GetStage(4));
    }

    [Theory]
    [InlineData("MOVE_PATH1_LOOP", MoveType.MOVE_PATH1_LOOP)]
    [InlineData("MOVE_NO_PATH", MoveType.MOVE_NO_PATH)]
    [InlineData(" MOVE_PATH1_DESTROY ", MoveType.MOVE_PATH1_DESTROY)]
    [InlineData("MOVE_PATH1_PATH2_LOOP", MoveType.MOVE_PATH1_PATH2_LOOP)]
    [InlineData("MOVE_PATH1_PATH2_DESTROY", MoveType.MOVE_PATH1_PATH2_DESTROY)]
    [InlineData("MOVE_PATH1_PATH2_ATTACK", MoveType.MOVE_PATH1_PATH2_ATTACK)]
    [InlineData("MOVE_SIDEWAYS", MoveType.MOVE_PATH1_LOOP)]
    public void GetStage_MapsMoveTypeNames(string name, MoveType expected)
    {
        DataObject data = DataObject.Instance;
        // Stage 99 holds only this row, so only it is read. The name is trimmed, and an unknown
        // name such as MOVE_SIDEWAYS falls back to MOVE_PATH1_LOOP. Dispose reloads the table to
        // drop the row.
        table_stage.Data.Add(new table_stage.Data.Values { _key = 99, _stage = 99, _appear_count = 1, _enemy_model_key = 2, _delay_key = 1, _move_type = name });

        Assert.Equal(expected, data.GetStage(99)[0].move_type);
    }

    [Fact]
    public void TableManager_LoadsAllSixTablesFromResources()
    {
        // Every table is emptied first, so the counts below come only from this load.
        table_stage.Data.Clear();
        table_enemy_model.Data.Clear();
        table_enemy_path.Data.Clear();
        table_enemy_delay.Data.Clear();
        table_weapon.Data.Clear();
        table_body.Data.Clear();

        new TableManager().LoadFromResources();

        Assert.Equal(6, table_stage.Data._list.Count);
        Assert.Equal(5, table_enemy_model.Data._list.Count);
        Assert.Equal(4, table_enemy_path.Data._list.Count);
        Assert.Equal(3, table_enemy_delay.Data._list.Count);
        Assert.Equal(11, table_weapon.Data._list.Count);
        Assert.Equal(3, table_body.Data._list.Count);
        Assert.Equal("MG", table_weapon.Data.GetItem(10)._type);
        // A key with no row gives null rather than throwing.
        Assert.Null(table_weapon.Data.GetItem(12));
    }

    [Fact]
    public void TableStage_MissingFileThrowsAndRoundTripKeepsEveryField()
    {
        string folder = Path.Combine(Path.GetTempPath(), "stage-" + Guid.NewGuid());
        Directory.CreateDirectory(folder);
        // An empty folder has no table_stage.tbl, so ReadTbl throws; the expected message joins
        // the folder and file name with a backslash.
        Exception missing = Assert.Throws<Exception>(() => table_stage.Loader.ReadTbl(folder));
        Assert.Equal("File not found, path : " + folder + "\\table_stage.tbl", missing.Message);
        table_stage.Data.Values row = new table_stage.Data.Values
        {
            _key = 7, _stage = 2, _appear_count = 3, _enemy_model_key = 4, _delay_key = 5, _hp = 6, _damage = 8,
            _speed = 1.25f, _move_type = "MOVE_NO_PATH", _path1_key = 9, _path1_speed = 2.5f, _path1_rotation = 1,
            _path2_key = 10, _path2_speed = 0.75f, _path2_rotation = 255
        };
        // One row with a value in every field is written out and then read back into a cleared
        // table.
        table_stage.Data.Clear();
        table_stage.Data.Add(row);
        table_stage.Loader.WriteTbl(folder);
        table_stage.Data.Clear();

        table_stage.Loader.ReadTbl(folder);

        Assert.Single(table_stage.Data._list);
        // Fields are compared by reflection, so a field added to Values is covered without
        // changing the test.
        foreach (FieldInfo field in typeof(table_stage.Data.Values).GetFields())
            Assert.Equal(field.GetValue(row), field.GetValue(table_stage.Data.GetItem(7)));
    }

    [Fact]
    public void Job21_GetDestVectorExtendsLineToEdge()
    {
        // The line from (0, 0) through (2, 1) is extended until x reaches 9.5, a factor of 4.75
        // giving y = 4.75, and z is set to 0.
        Vector3 dest = DataObject.Instance.GetDestVector(new Vector3(0f, 0f, 3f), new Vector3(2f, 1f, 3f));

        Assert.Equal(new Vector3(9.5f, 4.75f, 0f), dest);
    }

    [Theory]
    [InlineData(1f, -2f, 3f, -6f)]
    [InlineData(-2f, -1f, -9.5f, -4.75f)]
    [InlineData(-1f, 2f, -3f, 6f)]
    [InlineData(0f, 3f, 0f, 6f)]
    [InlineData(0f, -3f, 0f, -6f)]
    [InlineData(4f, 0f, 9.5f, 0f)]
    [InlineData(-4f, 0f, -9.5f, 0f)]
    [InlineData(1f, 3f, 2f, 6f)]
    [InlineData(4f, -1f, 9.5f, -2.375f)]
    public void GetDestVector_PicksEdgeByDirection(float tx, float ty, float x, float y)
    {
        // The line is extended to whichever edge it meets first, x = ±9.5 or y = ±6: for (4, -1),
        // 4 / 9.5 is above 1 / 6, so x = 9.5 and y = -1 * 9.5 / 4 = -2.375.
        Assert.Equal(new Vector3(x, y, 0f), DataObject.Instance.GetDestVector(Vector3.zero, new Vector3(tx, ty, 0f)));
    }

    [Fact]
    public void Job23_OptionsSurviveSaveAndRestart()
    {
        SetOptions(10, 20, true, false, "Japanese");
        GameOption.Save();
        // The in-memory values are overwritten after Engine.Reset, so Init must read the saved
        // ones back from storage.
        Engine.Reset();
        SetOptions(0, 0, false, true, "English");

        GameOption.Init();

        AssertOptions(10, 20, true, false, "Japanese");
    }

    [Fact]
    public void GameOption_DefaultsWhenNothingSaved()
    {
        SetOptions(1, 1, true, false, "Japanese");

        // With nothing saved, Init gives 30, 50, no vibration, the tutorial on and English,
        // whatever the statics held.
        GameOption.Init();

        AssertOptions(30, 50, false, true, "English");
    }

    [Fact]
    public void GameOption_ClampsSavedVolumes()
    {
        SetOptions(31, 80, false, true, "English");
        GameOption.Save();
        // Init clamps saved volumes: music 31 becomes 30 and sound 80 becomes 50; below, a
        // negative music volume becomes 0.
        GameOption.Init();
        Assert.Equal(30, GameOption.musicVolume);
        Assert.Equal(50, GameOption.soundVolume);

        GameOption.musicVolume = -5;
        GameOption.Save();
        GameOption.Init();
        Assert.Equal(0, GameOption.musicVolume);
    }

    [Fact]
    public void GameOption_EmptyLanguageFallsBackToSystemLanguage()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        SetOptions(30, 50, false, true, "");
        GameOption.Save();
        try
        {
            // An empty saved language makes Init take the language of the current culture; the
            // culture is restored in finally so later tests keep theirs.
            CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
            GameOption.Init();
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }

        Assert.Equal("Korean", GameOption.gameLanguage);
    }

    [Fact]
    public void Job24_ListenerHearsEventsUntilItStops()
    {
        int heard = 0;
        UnityAction<MyEventData> listener = d => heard += d.param_int;
        MyEventManager.Instance.StartListening(MyEventManager.MyEventType.PLAY, listener);

        MyEventManager.Instance.TriggerEvent(MyEventManager.MyEventType.PLAY, new MyEventData(2));
        // After StopListening the second trigger reaches no one, so only the first 2 counts.
        MyEventManager.Instance.StopListening(MyEventManager.MyEventType.PLAY, listener);
        MyEventManager.Instance.TriggerEvent(MyEventManager.MyEventType.PLAY, new MyEventData(2));

        Assert.Equal(2, heard);
    }

    [Fact]
    public void Events_TwiceAddedRunsTwiceAndUnknownTypesDoNothing()
    {
        int heard = 0;
        UnityAction<MyEventData> listener = d => heard++;
        // A manager already in the scene is the one used.
        new GameObject("Events").AddComponent<MyEventManager>();
        MyEventManager events = MyEventManager.Instance;
        events.StartListening(MyEventManager.MyEventType.PLAY, listener);
        // The same listener added twice is called twice per trigger. Triggering a type with no
        // listeners does nothing, and so does stopping a listener on a type it never joined.
        events.StartListening(MyEventManager.MyEventType.PLAY, listener);

        events.TriggerEvent(MyEventManager.MyEventType.PLAY, new MyEventData());
        events.TriggerEvent(MyEventManager.MyEventType.MENU_SHOP, new MyEventData());
        events.StopListening(MyEventManager.MyEventType.STAGE_CLEAR, listener);

        Assert.Equal(2, heard);
    }

    [Fact]
    public void Job28_TimersStartAtOffsetAndGrowWithTime()
    {
        // The clock is advanced first, so the timers must count from ResetTime and not from the
        // start of the run; each gives its offset plus the elapsed time, 5 + 1.5 and 2 + 1.5.
        Engine.Run(1f);
        CTimer timer = new CTimer();
        CRealTimer real = new CRealTimer();
        timer.ResetTime(5f);
        real.ResetTime(2f);
        Assert.Equal(5f, timer.GetTime());
        Assert.Equal(2f, real.GetTime());

        Engine.Run(1.5f);

        Assert.Equal(6.5f, timer.GetTime(), 3);
        Assert.Equal(3.5f, real.GetTime(), 3);
    }

    [Fact]
    public void Job33_WeaponDamagePriceAndSpriteFromTable()
    {
        TBWeapon m3 = DataObject.Instance.GetTBWeapon(2);

        Assert.Equal(14f, m3.GetDamage(3)); // 8 + 3 * 2
        Assert.Equal(700, m3.GetPrice(2)); // 500 + 2 * 100
        Assert.Equal("weapon_m3", m3.GetSprite());
        Assert.Equal(TBBody.BODY_TYPE_W3, DataObject.Instance.GetTBBody(3).type);
    }

    [Theory]
    [InlineData("M1", 1, "weapon_m1")]
    [InlineData("M3", 2, "weapon_m3")]
    [InlineData("Y", 3, "weapon_y")]
    [InlineData("W", 4, "weapon_w")]
    [InlineData("U", 5, "weapon_u")]
    [InlineData("B", 6, "weapon_b")]
    [InlineData("L", 7, "weapon_l")]
    [InlineData("A", 8, "weapon_a")]
    [InlineData("C", 9, "weapon_c")]
    [InlineData("MG", 10, "weapon_mg")]
    [InlineData("AR", 11, "weapon_ar")]
    [InlineData("m1", 1, "weapon_m1")]
    public void TBWeapon_TypeAndSpriteByName(string name, int type, string sprite)
    {
        // Names match without regard to case, as m1 shows, and each type's sprite is weapon_
        // followed by its lowercase name.
        Assert.Equal(type, TBWeapon.GetType(name));
        Assert.Equal(sprite, new TBWeapon(1, type, 1f, 1, 1f, 1).GetSprite());
    }

    [Fact]
    public void TBWeapon_NoSpriteOutsideTypes()
    {
        // Types 0 and 12, outside 1 to 11, have no sprite.
        Assert.Null(new TBWeapon(1, 0, 1f, 1, 1f, 1).GetSprite());
        Assert.Null(new TBWeapon(1, 12, 1f, 1, 1f, 1).GetSprite());
    }

    [Theory]
    [InlineData(1, "weapon_m")]
    [InlineData(2, "weapon_w")]
    [InlineData(3, "weapon_b")]
    [InlineData(4, "weapon_u")]
    [InlineData(5, "weapon_l")]
    [InlineData(6, "weapon_a")]
    [InlineData(7, "weapon_c")]
    [InlineData(101, "hill")]
    [InlineData(102, "magnetic")]
    [InlineData(103, "guard")]
    [InlineData(104, "coin")]
    [InlineData(8, null)]
    public void TBItem_SpriteByType(int type, string sprite)
    {
        // Item types 1 to 7 map to weapon sprites and 101 to 104 to item sprites, while 8 gives
        // null.
        Assert.Equal(sprite, new TBItem(type, 0).GetSprite());
    }

    [Theory]
    [InlineData("W1", 1)]
    [InlineData("W2", 2)]
    [InlineData("W3", 3)]
    [InlineData("W9", 1)]
    public void TBBody_TypeByName(string name, int type)
    {
        // An unknown name such as W9 falls back to type 1.
        Assert.Equal(type, TBBody.GetType(name));
    }
}
