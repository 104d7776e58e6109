/*
 * Checks the table layer. The first test writes body rows to a temporary folder and reads them
 * back; the second checks that every prefab, enemy model, path asset and sound named by the code
 * or the loaded tables can be loaded from Resources. Dispose reloads the tables from Resources, so
 * the rows cleared and replaced in the first test do not reach later tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CYVATIX.TBL;
using UnityEngine;
using Xunit;

public class TableTests : GameTest
{
    public override void Dispose()
    {
        new TableManager().LoadFromResources();
        base.Dispose();
    }

    [Fact]
    public void Job19_LoaderWritesAndReadsBackItsRows()
    {
        // A GUID in the folder name gives each run its own empty folder.
        string folder = Path.Combine(Path.GetTempPath(), "tables-" + Guid.NewGuid());
        Directory.CreateDirectory(folder);
        table_body.Data.Clear();
        table_body.Data.Add(new table_body.Data.Values { _key = 7, _prefab = "p", _type = "W2", _price = 5, _hp = 9 });
        table_body.Loader.WriteTbl(folder);
        // The data is cleared before reading, so the row found afterwards can only have come from
        // the written file. Key 8 was never written and returns null.
        table_body.Data.Clear();

        table_body.Loader.ReadTbl(folder);

        Assert.Equal(9, table_body.Data.GetItem(7)._hp);
        Assert.Null(table_body.Data.GetItem(8));
    }

    /// <summary>
    /// The names GetStage can give a model or path row: numbered ones for every draw.
    /// </summary>
    static IEnumerable<string> Names(string prefab, string type, int min, int max, int count)
    {
        // For example, with prefab E_X and min 1: Random with max 3 gives E_X01 and E_X02, because
        // max is excluded. Increase with count 3 gives E_X01, E_X02 and E_X03. Any other type
        // gives E_X unchanged.
        if (type.Contains("Random"))
            for (int i = min; i < max; i++)
                yield return prefab + i.ToString("D2");
        else if (type.Contains("Increase"))
            for (int i = min; i < min + count; i++)
                yield return prefab + i.ToString("D2");
        else
            yield return prefab;
    }

    [Fact]
    public void EveryPrefabTheGameBuildsFromTablesAndCodeLoads()
    {
        // The loops below read the stage, model, path and body tables, so the tables must be
        // loaded first.
        new TableManager().LoadFromResources();
        List<string> paths = new List<string> { "UI/UIMain", "UI/UIShop", "UI/UIPlay", "UI/UIDead", "UI/UIPopup", "UI/UIStage",
            "UI/UISlotStationBody", "UI/UISlotStationWeapon", "UI/UISlotShopBody", "WeaponBase", "Item", "Star",
            "Enemy/Weapon/elaserFix", "Enemy/Weapon/elaserFixReady", "Enemy/Weapon/emissile",
            "Effect/effect_hit001", "Effect/effect_expire001", "Effect/effect_expireEnemy", "Effect/effect_hitNormal" };
        foreach (string shot in new[] { "m1", "w", "b", "u", "a", "ar", "c" })
            paths.Add("Weapon/weapon_" + shot);
        foreach (string enemy in new[] { "E_Dozen", "E_MosquitoSmall", "E_Pyramid", "E_Top" })
            paths.Add("Enemy/" + enemy);
        // Every body row needs both a UI picture and a player prefab.
        foreach (table_body.Data.Values body in table_body.Data._list)
        {
            paths.Add("UIBody/" + body._prefab);
            paths.Add("Player/" + body._prefab);
        }
        List<string> routes = new List<string>();
        foreach (table_stage.Data.Values row in table_stage.Data._list)
        {
            table_enemy_model.Data.Values model = table_enemy_model.Data.GetItem(row._enemy_model_key);
            // A model with _min_name above 0 is treated as Random. Otherwise its prefab name is
            // used as it stands.
            foreach (string name in Names(model._prefab, model._min_name > 0 ? "Random" : "", model._min_name, model._max_name, row._appear_count))
                paths.Add("Enemy/" + name);
            foreach (int key in new[] { row._path1_key, row._path2_key })
            {
                table_enemy_path.Data.Values path = table_enemy_path.Data.GetItem(key);
                // A path key with no matching row is skipped.
                if (path != null)
                    routes.AddRange(Names(path._prefab, path._type, path._min_name, path._max_name, row._appear_count));
            }
        }

        Assert.All(paths, path => Assert.True(Resources.Load<GameObject>(path) != null, path));
        // Every route asset must hold at least two path objects.
        Assert.All(routes, route => Assert.True(Resources.Load<EditorPathScript>("Enemy/Path/" + route).path_objs.Count >= 2, route));
        // Every GameSound name must load as an AudioClip from Sounds, and so must the two music
        // tracks.
        foreach (string sound in Enum.GetNames(typeof(GameSoundManager.GameSound)))
            Assert.NotNull(Resources.Load("Sounds/" + sound) as AudioClip);
        Assert.NotNull(Resources.Load("Sounds/" + GameSoundManager.GameMusic.bgm_main) as AudioClip);
        Assert.NotNull(Resources.Load("Sounds/" + GameSoundManager.GameMusic.bgm_play) as AudioClip);
    }
}
