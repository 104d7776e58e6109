using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

namespace CYVATIX.TBL
{
    /// <summary>
    /// Holds the stage table in static storage, so every caller shares one loaded copy, and each
    /// load replaces the previous contents.
    /// </summary>
    public class table_stage
    {
        public class Data
        {
            public Data() { }

            public class Values
            {
                public int _key;
                public int _stage;
                public int _appear_count;
                public int _enemy_model_key;
                public int _delay_key;
                public int _hp;
                public int _damage;
                public float _speed;
                public string _move_type = string.Empty;
                public int _path1_key;
                public float _path1_speed;
                public byte _path1_rotation;
                public int _path2_key;
                public float _path2_speed;
                public byte _path2_rotation;
            };

            /// <summary>
            /// _list keeps file order and is what WriteTbl writes back; _map indexes the same rows
            /// by _key. Add and Clear keep the two in step.
            /// </summary>
            public static List<Values> _list = new List<Values>();
            public static Dictionary<int, Values> _map = new Dictionary<int, Values>();

            public static void Add(Values values)
            {
                _list.Add(values);
                // Dictionary.Add throws on a duplicate _key after the row is already in _list,
                // which leaves _list one row longer than _map.
                _map.Add(values._key, values);
            }

            public static void Clear()
            {
                _list.Clear();
                _map.Clear();
            }

            /// <summary>
            /// Returns null for an unknown key rather than throwing, so callers must check.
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
            public const string _fileName = "table_stage.tbl";

            public Loader() { }

			
            public static void ReadTbl(string directoryPath)
            {
                if (!System.IO.File.Exists(directoryPath + "\\" + _fileName))
                    throw new Exception("File not found, path : " + directoryPath + "\\" + _fileName);

                FileStream fileStream = new FileStream(directoryPath + "\\" + _fileName, FileMode.Open);
                byte[] buffer = new byte[fileStream.Length];
                // The whole file is read into memory first, and the MemoryStream overload does the
                // parsing.
                fileStream.Read(buffer, 0, buffer.Length);
                fileStream.Close();

                MemoryStream memoryStream = new MemoryStream(buffer);
				ReadTbl(memoryStream);
                memoryStream.Close();
            }
			
            public static void ReadTbl(MemoryStream memoryStream)
            {
                BinaryReader binary_stream = new BinaryReader(memoryStream);

                // A load replaces the table. If the stream ends partway, the rows read so far stay
                // loaded.
                Data._list.Clear();
                Data._map.Clear();

                // Layout: a 32-bit row count, then the rows. Field order and types must match
                // WriteTbl exactly. A row is 50 fixed bytes plus _move_type, so "line" adds 1
                // length byte and 4 characters, 55 bytes in total.
                Int32 _COUNT = binary_stream.ReadInt32();
                for (Int32 i = 0; i < _COUNT; ++i)
                {
                    Data.Values values = new Data.Values();
                    
                    values._key = binary_stream.ReadInt32(); //키
                    values._stage  = binary_stream.ReadInt32(); //순서
                    values._appear_count = binary_stream.ReadInt32();  //등장 횟수(?)
                    values._enemy_model_key = binary_stream.ReadInt32();  //캐릭터 모델
                    values._delay_key = binary_stream.ReadInt32();  //딜레이
                    values._hp = binary_stream.ReadInt32();  //체력
                    values._damage = binary_stream.ReadInt32();  //뎀지
                    values._speed = binary_stream.ReadSingle();  //속도
                    // BinaryReader.ReadString expects a 7-bit-encoded length prefix, as written by
                    // BinaryWriter.Write(string).
                    values._move_type = binary_stream.ReadString();  //이동타입
                    values._path1_key = binary_stream.ReadInt32();  //패스 키1
                    values._path1_speed = binary_stream.ReadSingle();  //패스 속도1
                    // Rotations are single bytes, so the stored range is 0 to 255.
                    values._path1_rotation = binary_stream.ReadByte();  //패스 방향1
                    values._path2_key = binary_stream.ReadInt32();  //패스 키2
                    values._path2_speed = binary_stream.ReadSingle();  //패스 속도2
                    values._path2_rotation = binary_stream.ReadByte();  //패스 방향2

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

                    // The count goes first so that ReadTbl knows how many rows follow.
                    binary_stream.Write(Convert.ToInt32(Data._list.Count));
                    foreach (Data.Values values in Data._list)
                    {
                        binary_stream.Write(values._key); //키
                        binary_stream.Write(values._stage); //순서
                        binary_stream.Write(values._appear_count); //등장 횟수(?)
                        binary_stream.Write(values._enemy_model_key); //캐릭터 모델
                        binary_stream.Write(values._delay_key); //딜레이
                        binary_stream.Write(values._hp); //체력
                        binary_stream.Write(values._damage); //뎀지
                        binary_stream.Write(values._speed); //속도
                        binary_stream.Write(values._move_type); //이동타입
                        binary_stream.Write(values._path1_key); //패스 키1
                        binary_stream.Write(values._path1_speed); //패스 속도1
                        binary_stream.Write(values._path1_rotation); //패스 방향1
                        binary_stream.Write(values._path2_key); //패스 키2
                        binary_stream.Write(values._path2_speed); //패스 속도2
                        binary_stream.Write(values._path2_rotation); //패스 방향2
                    }

                    using FileStream fileStream = new FileStream(directoryPath + "\\" + _fileName, FileMode.Create);
                    // GetBuffer returns the whole internal buffer, which can be longer than the
                    // data, so only Length bytes are written.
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
