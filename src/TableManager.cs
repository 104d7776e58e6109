using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads every table from Unity Resources instead of the file system, using each loader's stream
/// overload.
/// </summary>
public class TableManager
{
    private struct LoadInfo
    {
        public delegate void ReadTblDelegate(MemoryStream memoryStream);

        public LoadInfo(string fileName, ReadTblDelegate readTblDelegate)
        {
            _fileName = fileName;
            _readTblDelegate = readTblDelegate;
        }

        public string _fileName;
        public ReadTblDelegate _readTblDelegate;
    };

    /// <summary>
    /// These bind to the ReadTbl(MemoryStream) overloads, not the path-based ones.
    /// </summary>
    static private LoadInfo.ReadTblDelegate table_stage_function = CYVATIX.TBL.table_stage.Loader.ReadTbl;
    static private LoadInfo.ReadTblDelegate table_enemy_model_function = CYVATIX.TBL.table_enemy_model.Loader.ReadTbl;
    static private LoadInfo.ReadTblDelegate table_enemy_path_function = CYVATIX.TBL.table_enemy_path.Loader.ReadTbl;
    static private LoadInfo.ReadTblDelegate table_enemy_delay_function = CYVATIX.TBL.table_enemy_delay.Loader.ReadTbl;
    static private LoadInfo.ReadTblDelegate table_weapon_function = CYVATIX.TBL.table_weapon.Loader.ReadTbl;
    static private LoadInfo.ReadTblDelegate table_body_function = CYVATIX.TBL.table_body.Loader.ReadTbl;
	
    /// <summary>
    /// Cuts at the first dot because Resources.Load takes paths without an extension:
    /// "table_stage.tbl" becomes "table_stage". A name with a further dot would be cut early.
    /// </summary>
    private string RemoveExt(string filename)
    {
        string[] split = filename.Split('.');
        return split[0];
    }

    public void LoadFromResources()
    {
        List<LoadInfo> loadInfo = new List<LoadInfo>();

        loadInfo.Add(new LoadInfo(RemoveExt(CYVATIX.TBL.table_stage.Loader._fileName), table_stage_function));
        loadInfo.Add(new LoadInfo(RemoveExt(CYVATIX.TBL.table_enemy_model.Loader._fileName), table_enemy_model_function));
        loadInfo.Add(new LoadInfo(RemoveExt(CYVATIX.TBL.table_enemy_path.Loader._fileName), table_enemy_path_function));
        loadInfo.Add(new LoadInfo(RemoveExt(CYVATIX.TBL.table_enemy_delay.Loader._fileName), table_enemy_delay_function));
        loadInfo.Add(new LoadInfo(RemoveExt(CYVATIX.TBL.table_weapon.Loader._fileName), table_weapon_function));
        loadInfo.Add(new LoadInfo(RemoveExt(CYVATIX.TBL.table_body.Loader._fileName), table_body_function));
		
        foreach (LoadInfo item in loadInfo)
        {
            TextAsset binary = UnityEngine.Resources.Load<TextAsset>("Table/" + item._fileName);
            // A missing asset is skipped silently, and that table keeps whatever it held before.
            if (binary != null)
            {
                item._readTblDelegate(new MemoryStream(binary.bytes));
            }
            
        }

    }
}
