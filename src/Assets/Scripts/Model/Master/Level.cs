/*
 * Level rows hold each level's exp, HP gain range and prices. Levels turns the exp column into
 * cumulative thresholds, caches them in exp_map, and both CheckReachLevel and GetNextExp scan that
 * map.
 */
using UnityEngine;
using System.Collections.Generic;

namespace App.Model.Master
{
	[System.Serializable]
	public class Level:Base
	{
		public Level ()
		{
		}

		public int level {get{ return Get<int>( "level" );}}
		public int exp {get{ return Get<int>( "exp" );}}
		public int add_hp_min {get{ return Get<int>( "add_hp_min" );}}
		public int add_hp_max {get{ return Get<int>( "add_hp_max" );}}
		public int inn_coin {get{ return Get<int>( "inn_coin" );}}
		public int save_coin {get{ return Get<int>( "save_coin" );}}
		public int bet_atk {get{ return Get<int>( "bet_atk" );}}
		public int bet_def {get{ return Get<int>( "bet_def" );}}
		public int bet_recovery {get{ return Get<int>( "bet_recovery" );}}

		/// <summary>
		/// 加算HPポイントをランダムで返す
		/// </summary>
		/// <returns>The add hp.</returns>
		public int LotAddHp()
		{
			// The HP gain is drawn by Util.Rand between this level's add_hp_min and add_hp_max.
			return Util.Rand( this.add_hp_min , this.add_hp_max );
		}
	}

	public class Levels:BaseList<Level>
	{
		/// <summary>
		/// Built on the first read of exp_map and reused afterwards.
		/// </summary>
		protected static Dictionary<int , int> _exp_map = null;

		public static Dictionary<int , int> exp_map
		{
			get {
				if( _exp_map ==  null )
				{
					int num = 0;
					_exp_map = new Dictionary<int , int>();
					foreach( var m in Levels.list )
					{
						// Each level's key holds the exp summed over all earlier rows. Levels 1 to
						// 3 with exp 10, 20 and 30 give {1:0, 2:10, 3:30}. A repeated level makes
						// Dictionary.Add throw.
						_exp_map.Add( m.level , num );
						num += m.exp;
					}
				}
				return _exp_map;
			}
		}

		/// <summary>
		/// 経験値からレベルを取得
		/// </summary>
		public static int CheckReachLevel( int now_exp )
		{
			int lv = 1;
			// Keeps the last key whose threshold is reached, so with {1:0, 2:10, 3:30} an exp of
			// 15 gives 2. This needs the entries visited in the ascending order they were added.
			foreach( var kvp in exp_map )
			{
				if( kvp.Value <= now_exp )
				{ 
					lv = kvp.Key;
				}
			}
			return lv;
		}

		/// <summary>
		/// 次のレベルに必要な経験値を取得
		/// </summary>
		public static int GetNextExp( int now_level )
		{
			foreach( var kvp in exp_map )
			{
				// Returns the threshold of the first higher level, so level 2 gives 30 with the
				// map above. Returns 0 when there is no higher level.
				if( kvp.Key > now_level )
				{
					return kvp.Value;
				}
			}
			return 0;
		}
	}
}
