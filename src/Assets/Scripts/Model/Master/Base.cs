/*
 * BaseList<T> downloads a tab-separated file named after T from NCMB and parses it by reflection
 * into records. Each record keeps its column strings keyed by header name, and each record type
 * has its own static list of them. Subclass getters convert those strings through Get<T> on every
 * read. BaseGroup<T> holds a filtered subset with the same lookups, and Util.LotList draws a
 * weighted random entry from it. Each successful download adds one to Init.Inited.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using NCMB;
using UnityEngine;

namespace App.Model.Master {
    [Serializable]
    public class Base {
        protected Dictionary<string, object> _data = new Dictionary<string, object>();

        public void Set( string key, object val ){
            // Dictionary.Add throws on a repeated key, so a header that names a column twice makes
            // parsing fail.
            _data.Add(key,val);
        }

        /// <summary>
        /// A missing key leaves val null; Convert.ChangeType then returns null for a reference type
        /// such as string but throws for a value type such as int.
        /// </summary>
        public T Get<T>( string key ){
            object val = null;
            _data.TryGetValue(key, out val );
            return ( T )Convert.ChangeType( val , typeof( T ) );
        }

        public void DebugData(){
            foreach( KeyValuePair<string, object> val in _data ){
                Debug.Log(val.Key);
                Debug.Log(val.Value);
                Debug.Log(string.Format( "{0}→{1}", val.Key, val.Value ) );
            }
        }
    }
    
    public class Util {
        /// <summary>
        /// Draws a number from 0 to sum-1 and returns the first entry whose running ratio total
        /// exceeds it. With ratios 30 and 70 the sum is 100; a draw of 45 is not below 30, but 100
        /// exceeds it, so the second entry is returned. A zero sum draws 0, no total exceeds it,
        /// and list[0] is returned; an empty list makes list[0] throw.
        /// </summary>
        public static T LotList<T>( List<T> list ) where T : ILotable {
            int sum = 0;
            foreach( T obj in list ){
                sum += obj.ratio;
            }
            int ratio = Rand(0,sum);
            int base_ratio = 0;
            foreach( T obj in list ){
                base_ratio += obj.ratio;
                if( base_ratio > ratio ){
                    return obj;
                }
            }
            return list[0];
        }
        /// <summary>
        /// A draw is uniform from min to max-1, so with the defaults a target of 30 succeeds on
        /// draws 0 to 29, which is 30 in 100.
        /// </summary>
        public static bool Lot( int target, int min=0, int max=100 ){
            int res = Rand( min, max );
            return res < target;
        }
        static System.Random rnd = new System.Random();
        /// <summary>
        /// max is exclusive, as with System.Random.Next, and every caller shares this one static
        /// Random.
        /// </summary>
        public static int Rand( int min=0, int max=100 ){
            return rnd.Next(min,max);
        }
    }

    [Serializable]
    public class BaseGroup <T> where T : Base {
        public int id;
        public List<T> list = new List<T>();
        public BaseGroup( int id, List<T> list ){
            this.id = id;
            this.list = list;
        }
        /// <summary>
        /// Each lookup converts the field with Get&lt;K&gt; and compares it with CompareTo; FindBy
        /// returns null when nothing matches.
        /// </summary>
        public bool Exists <K>( string key, K val ) where K : IComparable {
            return list.Exists(
                delegate( T x ){
                    return x.Get<K>( key ).CompareTo( val ) == 0;
                }
            );
        }
        public T FindBy <K>( string key, K val ) where K : IComparable {
            return list.Find(
                delegate( T x ){
                    return x.Get<K>( key ).CompareTo( val ) == 0;
                }
            );
        }
        public List<T> FindAllBy <K>( string key, K val ) where K : IComparable {
            return list.FindAll(
                delegate( T x ){
                    return x.Get<K>( key ).CompareTo( val ) == 0;
                }
            );
        }
    }

    [Serializable]
    public class BaseList <T> where T : Base {
        /// <summary>
        /// Static fields are separate for each closed generic type, so BaseList&lt;Alchemy&gt; and
        /// BaseList&lt;Enemy&gt; each keep their own list and inited flag.
        /// </summary>
        public static List<T> list = new List<T>();
        public static bool inited = false;

        public static string GetFilePath(){
            return "jar:file://" + Application.dataPath + "!/assets/master/" + typeof( T ).Name+".csv";
        }

        public static void Init(){
            list = new List<T>();
            FetchFile();
        }

        /// <summary>
        /// count is the attempt number. Each error retries with count+1, and after five failed
        /// attempts the method returns without setting inited or incrementing Init.Inited, so
        /// Init.Done stays false.
        /// </summary>
        public static void FetchFile( int count = 0 ){
            if( count >= 5 ) return ;
            NCMBFile query = new NCMBFile( typeof(T).Name+".csv" );
            query.FetchAsync( delegate( byte[] data, NCMBException error ) {
                if( error != null ){
                    FetchFile( count + 1 );
                    return;
                }
                using ( StringReader sr = new StringReader(Encoding.UTF8.GetString(data))) {
                    Read(sr);
                }
                inited = true;
                App.Model.Master.Init.Inited++;
            });
        }

        /// <summary>
        /// The first line's columns become keys, and each later line becomes one T whose Set
        /// receives each key with the column text at the same position. For header id\tratio and
        /// row 3\t25, id is set to "3" and ratio to "25", and Get&lt;int&gt;("ratio") later yields
        /// 25. A row with more columns than the header indexes past keys and throws.
        /// </summary>
        public static void Read( TextReader sr ){
            list = new List<T>();

            Type type = typeof( T );

            int count = 0;
            object[] keys = null;

            string line = string.Empty;
            while( ( line = sr.ReadLine() )  != null ){
                string[] splits = line.Split( '\t' );
                if( keys == null ){
                    keys = new object[ splits.Length ];
                }
                // インスタンス
                object instance = type.InvokeMember( null, BindingFlags.CreateInstance, null, null, new object[]{} );
                int index = 0;
                foreach( string split in splits ){
                    // ヘッダー
                    if( count == 0 ){
                        keys[ index ] = split;
                    }else{
                        type.InvokeMember( "Set", BindingFlags.InvokeMethod, null, instance, new string[]{ (string)keys[ index ], split} );
                    }
                    index ++;
                }
                
                // 1行目はヘッダー
                if( count > 0 ){
                    list.Add( (T) instance );
                }
                count ++;
            }
        }

       public static bool Exists <K>( string key, K val ) where K : IComparable {
            return list.Exists(
                delegate( T x ){
                    return x.Get<K>( key ).CompareTo( val ) == 0;
                }
            );
        }
        public static T FindBy <K>( string key, K val ) where K : IComparable {
            return list.Find(
                delegate( T x ){
                    return x.Get<K>( key ).CompareTo( val ) == 0;
                }
            );
        }
        public static List<T> FindAllBy <K>( string key, K val ) where K : IComparable {
            return list.FindAll(
                delegate( T x ){
                    return x.Get<K>( key ).CompareTo( val ) == 0;
                }
            );
        }
    }
}
