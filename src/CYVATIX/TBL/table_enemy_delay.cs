/*
 * Keeps the enemy delay table's rows in static memory and moves them between memory and the binary
 * file table_enemy_delay.tbl. The path-based ReadTbl copies the file into memory and delegates to
 * the MemoryStream overload, which clears Data._list and Data._map and then reads a count followed
 * by that many rows. WriteTbl emits the same count-then-rows layout from Data._list. Rows keep
 * file order in the list and are looked up by _key in the map.
 */
using System;
using System.IO;
using System.Collections.Generic;
using CYVATIX;

namespace CYVATIX.TBL
{
    /// <summary>
    /// table_enemy_delay.
    /// </summary>
    public class table_enemy_delay
    {
        /// <summary>
        /// Stores every row both in _list, which keeps order, and in _map, which is keyed by _key.
        /// Add and Clear change both collections together.
        /// </summary>
        public class Data
        {
            public class Values
            {
                public int _key = default;
                public string _type = string.Empty;
                public float _value1 = default;
                public float _value2 = default;
            }

            public static List<Values> _list = new List<Values>();
            public static Dictionary<int, Values> _map = new Dictionary<int, Values>();

            /// <summary>
            /// Data Add.
            /// </summary>
            public static void Add( Values values )
            {
                _list.Add( values );
                // Adding a row whose _key is already present throws from Dictionary.Add after the
                // row is already in _list, so the two collections then differ.
                _map.Add( values._key, values );
            }

            /// <summary>
            /// Data Clear.
            /// </summary>
            public static void Clear()
            {
                _list.Clear();
                _map.Clear();
            }

            /// <summary>
            /// Get item form key.
            /// </summary>
            public static Values GetItem( int key )
            {
                // Missing keys produce null instead of an exception.
                if( _map.ContainsKey( key ) == false )
                {
                    return null;
                }
                return _map[key];
            }
        }
        
        /// <summary>
        /// Loader.
        /// </summary>
        public class Loader
        {
            public const string _fileName = "table_enemy_delay.tbl";

            /// <summary>
            /// Read tbl data.
            /// </summary>
            public static void ReadTbl( string directoryPath )
            {
                // file file 
                if( File.Exists( string.Format( "{0}\\{1}", directoryPath, _fileName ) ) == false )
                {
                    // This check runs before anything is cleared, so the current rows survive a
                    // missing file.
                    throw new Exception( string.Format( "File not found, path : {0}\\{1}", directoryPath, _fileName ) );
                }
    
                // file load
                FileStream fileStream = new FileStream( string.Format( "{0}\\{1}", directoryPath, _fileName ), FileMode.Open );
                // The file is read whole into this array and closed before parsing starts, so
                // parsing works only on memory.
                byte[] data = new byte[fileStream.Length];
                fileStream.Read( data, 0, data.Length );
                fileStream.Close();

                // read
                MemoryStream memoryStream = new MemoryStream( data );
                ReadTbl( memoryStream );
                memoryStream.Close();
            }

            /// <summary>
            /// Read tbl data.
            /// </summary>
            public static void ReadTbl( MemoryStream memoryStream )
            {
                BinaryReader br = new BinaryReader( memoryStream );

                // A successful load replaces every row. An exception partway leaves just the rows
                // parsed before it.
                Data._list.Clear();
                Data._map.Clear();
                Int32 length = br.ReadInt32();
                for( int i = 0; i < length; ++i )
                {
                    Data.Values values = new Data.Values();
                    // Each row is laid out as int key, length-prefixed string type, and two 4-byte
                    // floats. Changing this order without changing WriteTbl shifts every following
                    // field.
                    values._key = br.ReadInt32();
                    values._type = br.ReadString();
                    values._value1 = br.ReadSingle();
                    values._value2 = br.ReadSingle();

                    Data._list.Add( values );
                    Data._map.Add( values._key, values );
                }
                // Closing the reader also closes the MemoryStream passed in.
                br.Close();
            }

            /// <summary>
            /// Write tbl data.
            /// </summary>
            public static void WriteTbl( string directoryPath )
            {
                try
                {
                    MemoryStream memoryStream = new MemoryStream();
                    BinaryWriter bw = new BinaryWriter( memoryStream );

                    // This count tells ReadTbl how many rows to expect; zero rows produce a file
                    // holding only this int.
                    bw.Write( Convert.ToInt32(Data._list.Count) );
                    foreach( var item in Data._list )
                    {
                        bw.Write( item._key ); 
                        bw.Write( item._type ); 
                        bw.Write( item._value1 ); 
                        bw.Write( item._value2 ); 
                    }

                    using FileStream fileStream = new FileStream( string.Format( "{0}\\{1}", directoryPath, _fileName ), FileMode.Create );
                    // The internal buffer can be longer than what was written, so
                    // memoryStream.Length limits how many bytes reach the file.
                    byte[] data = memoryStream.GetBuffer();
                    fileStream.Write( data, 0, (int)memoryStream.Length );
                        
                    fileStream.Close();
                    bw.Close();
                    memoryStream.Close();
                }
                catch( Exception e )
                {
                    throw e;
                }
            }
        }
    }
}
