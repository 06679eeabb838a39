/*
 * StageEnemy rows tie an enemy to a stage, with an encounter ratio, drop chances and a boss flag.
 * StageEnemys.CreateGroup gathers a stage's rows into a StageEnemyGroup. The group separates the
 * boss from the weighted encounter pool that Util.LotList draws from.
 */
using UnityEngine;
using System.Collections.Generic;

namespace App.Model.Master
{
	/// <summary>
	/// ステージに出す敵
	/// </summary>
	[System.Serializable]
	public class StageEnemy:Base,ILotable
	{
		public StageEnemy ()
		{
		}

		public int stage_id {get{ return Get<int>( "stage_id" );}}
		public int enemy_id {get{ return Get<int>( "enemy_id" );}}
		public int ratio {get{ return Get<int>( "ratio" );}}
		public ItemType drop_item_type {get{ return (ItemType)Get<int>( "drop_item_type" );}}
		public int drop_item_id {get{ return Get<int>( "drop_item_id" );}}
		public int drop_item_ratio {get{ return Get<int>( "drop_item_ratio" );}}
		public int drop_coin {get{ return Get<int>( "drop_coin" );}}
		public int drop_coin_ratio {get{ return Get<int>( "drop_coin_ratio" );}}
		/// <summary>
		/// Only a stored value of 1 counts as a boss.
		/// </summary>
		public bool is_boss {get{ return Get<int>( "is_boss" ) ==  1;}}

		protected Item _drop_item;

		public Item drop_item
		{
			get{
				if( this._drop_item == null )
				{
					// Looked up by this row's drop type and drop id. A miss leaves the cache null,
					// so the lookup is retried on the next read.
					this._drop_item = Items.Find( drop_item_type , drop_item_id );
				}
				return this._drop_item;
			}
		}

		/// <summary>
		/// アイテムを落とすかどうか
		/// </summary>
		public bool judgeDropItem()
		{
			// The drop ratio is passed to Util.Lot together with a range of 0 to 100.
			return Util.Lot( drop_item_ratio , 0 , 100 );
		}

		/// <summary>
		/// 金を落とすかどうか
		/// </summary>
		public bool judgeDropCoin()
		{
			return Util.Lot( drop_coin_ratio , 0 , 100 );
		}

		public string resourcePath
		{
			get{
				// Bosses are keyed by stage id and other enemies by enemy id. Enemy_id 7 gives
				// ".../enemy_07", while the boss on stage 2 gives ".../boss_02".
				if( this.is_boss )
				{
					return string.Format( "InGame/Enemy/Textures/boss_{0:D2}" , this.stage_id );
				}
				return string.Format( "InGame/Enemy/Textures/enemy_{0:D2}" , this.enemy_id );
			}
		}

	}

	public class StageEnemys:BaseList<StageEnemy>
	{
		public static StageEnemyGroup CreateGroup( int id )
		{
			return new StageEnemyGroup( id , BaseList<StageEnemy>.FindAllBy<int>( "stage_id" , id ) );
		}
	}

	public class StageEnemyGroup:BaseGroup<StageEnemy>
	{
		public StageEnemyGroup( int id , List<StageEnemy> list ):base( id, list )
		{}

		/// <summary>
		/// ランダムでエンカウント用のステージエネミーを取得
		/// </summary>
		public StageEnemy Lot()
		{
			return Util.LotList( this.GetEncounts() );
		}

		/// <summary>
		/// エンカウント用の取得
		/// </summary>
		public List<StageEnemy> GetEncounts()
		{
			// Builds a new list on every call, holding only the non-boss rows.
			return this.list.FindAll( x => !x.is_boss );
		}

		/// <summary>
		/// ボス取得
		/// </summary>
		public StageEnemy GetBoss()
		{
			// Returns the first boss row of the stage.
			return this.list.Find( x => x.is_boss );
		}
	}
}
