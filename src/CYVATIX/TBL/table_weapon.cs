using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

namespace CYVATIX.TBL
{
    /// <summary>
    /// Holds the weapon table in static storage shared by all callers, and a new load replaces it.
    /// </summary>
    public class table_weapon
    {
        public class Data
        {
            public Data() { }

            public class Values
            {
                public int _key;
                public string _type = string.Empty;
                public float _value;
                public int _price;
                public float _value_up;
                public int _price_up;
            };

            /// <summary>
            /// _list keeps file order for WriteTbl, and _map looks rows up by _key. Both are filled
            /// together.
            /// </summary>
            public static List<Values> _list = new List<Values>();
            public static Dictionary<int, Values> _map = new Dictionary<int, Values>();

            public static void Add(Values values)
            {
                _list.Add(values);
                // A duplicate _key throws here after the row has already gone into _list.
                _map.Add(values._key, values);
            }

            public static void Clear()
            {
                _list.Clear();
                _map.Clear();
            }

            /// <summary>
            /// Returns null when the key is absent.
            /// </summary>
            public static Values GetItem(int key)
            {
                if (!_map.ContainsKey(key))
                {
                    return null;
                }
                return _map[key];
            }
        };

        public class Loader
        {
            public const string _fileName = "table_weapon.tbl";

            public Loader() { }

			
            public static void ReadTbl(string directoryPath)
            {
                if (!System.IO.File.Exists(directoryPath + "\\" + _fileName))
                    throw new Exception("File not found, path : " + directoryPath + "\\" + _fileName);

                FileStream fileStream = new FileStream(directoryPath + "\\" + _fileName, FileMode.Open);
                byte[] buffer = new byte[fileStream.Length];
                fileStream.Read(buffer, 0, buffer.Length);
                fileStream.Close();

                MemoryStream memoryStream = new MemoryStream(buffer);
				ReadTbl(memoryStream);
                memoryStream.Close();
            }
			
            public static void ReadTbl(MemoryStream memoryStream)
            {
                BinaryReader binary_stream = new BinaryReader(memoryStream);

                // Clearing first means a load replaces rather than appends. A truncated stream
                // leaves the rows read before the failure.
                Data._list.Clear();
                Data._map.Clear();

                // Each row is 20 fixed bytes plus the length-prefixed _type string, so "gun" gives
                // 24 bytes. The order must match WriteTbl.
                Int32 _COUNT = binary_stream.ReadInt32();
                for (Int32 i = 0; i < _COUNT; ++i)
                {
                    Data.Values values = new Data.Values();
                    
                    values._key = binary_stream.ReadInt32(); //키
                    values._type = binary_stream.ReadString();  //웨폰 타입
                    values._value = binary_stream.ReadSingle();  //웨폰 기본 수치
                    values._price = binary_stream.ReadInt32();  //가격
                    values._value_up = binary_stream.ReadSingle();  //웨폰 업글 시 수치 증가치
                    values._price_up = binary_stream.ReadInt32();  //업그레이드 시 가격

                    Data._list.Add(values);
                    Data._map.Add(values._key, values);
                }

                binary_stream.Close();
            }
			
            public static void WriteTbl(string directoryPath)
            {
                try
                {
                    MemoryStream memoryStream = new MemoryStream();
                    BinaryWriter binary_stream = new BinaryWriter(memoryStream);

                    // The count is written first, as ReadTbl expects.
                    binary_stream.Write(Convert.ToInt32(Data._list.Count));
                    foreach (Data.Values values in Data._list)
                    {
                        binary_stream.Write(values._key); //키
                        binary_stream.Write(values._type); //웨폰 타입
                        binary_stream.Write(values._value); //웨폰 기본 수치
                        binary_stream.Write(values._price); //가격
                        binary_stream.Write(values._value_up); //웨폰 업글 시 수치 증가치
                        binary_stream.Write(values._price_up); //업그레이드 시 가격
                    }

                    using FileStream fileStream = new FileStream(directoryPath + "\\" + _fileName, FileMode.Create);
                    // Only memoryStream.Length bytes of the internal buffer are valid data.
                    byte[] buffer = memoryStream.GetBuffer();
                    fileStream.Write(buffer, 0, (int)memoryStream.Length);
                    fileStream.Close();
                    binary_stream.Close();
                    memoryStream.Close();
                }
                catch(Exception e)
                {
                    throw e;
                }
            }
        };
    }
}
