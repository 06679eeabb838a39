/*
 * Stage master rows come with related data built lazily. Scenarios, shop rows, drops and enemies
 * are each fetched on first read and cached in the protected fields. LotEvent and LotEnemy draw
 * the next random event type and encounter from that data.
 */
using UnityEngine;
using System.Collections.Generic;

namespace App.Model.Master
{
	[System.Serializable]
	public class Stage:Base
	{
		public int id {get{ return Get<int>( "id" );}}
		public string name{ get{ return Get<string>( "name" ); } }
		public int progress {get{ return Get<int>( "progress" );}}
		public int stage_event_id{ get{ return Get<int>( "stage_event_id" ); } }
		public int shop_id {get{ return Get<int>( "shop_id" );}}
		public int drop_item_id {get{ return Get<int>( "drop_item_id" );}}
		public int drop_coin_id {get{ return Get<int>( "drop_coin_id" );}}

		protected ScenarioGroup _scenarios;
		protected List<Shop> _shops;
		protected DropItemGroup _drop_items;
		protected DropCoinGroup _drop_coins;
		protected StageEnemyGroup _enemys;
		/// <summary>
		/// シナリオ取得
		/// </summary>
		public ScenarioGroup scenarios
		{
			get{
				if( _scenarios == null )
				{
					this._scenarios = Scenarios.CreateGroup( id );
				}
				return this._scenarios;
			}
		}

		/// <summary>
		/// ショップを取得
		/// </summary>
		public List<Shop> shops
		{
			get{
				if ( this._shops == null)
				{
					// Returns every Shop row whose id equals shop_id, one row per item offered.
					this._shops = Shops.FindAllBy<int>( "id" , this.shop_id );
				}
				return this._shops;
			}
		}

		/// <summary>
		/// ドロップアイテム取得
		/// </summary>
		public DropItemGroup drop_items
		{
			get
			{
				if( this._drop_items == null )
				{
					this._drop_items = DropItems.CreateGroup( this.drop_item_id );
				}
				return this._drop_items;
			}
		}

		public DropCoinGroup drop_coins
		{
			get
			{
				if( this._drop_coins == null )
				{
					this._drop_coins = DropCoins.CreateGroup( this.drop_coin_id );
				}
				return this._drop_coins;
			}
		}

		public StageEnemyGroup enemys
		{
			get{
				if( _enemys == null )
				{
					_enemys = StageEnemys.CreateGroup( this.id );
				}
				return _enemys;
			}
		}

		/// <summary>
		/// Picks the boss out of the cached enemy group rather than running a separate query.
		/// </summary>
		public StageEnemy boss{ get{ return this.enemys.GetBoss();}}

		/// <summary>
		/// ボスの画像パスを取得
		/// </summary>
		public string bossResource
		{
			get{
				// Uses the same path pattern that StageEnemy.resourcePath uses for a boss, keyed
				// by the stage id.
				return string.Format( "InGame/Enemy/Textures/boss_{0:D2}" , this.id );
			}
		}

		/// <summary>
		/// イベント
		/// </summary>
		public StageEventType LotEvent( bool include_alchemy = true )
		{
			// The event row is looked up again on each call and is not cached. Passing
			// include_alchemy as false keeps Alchemy out of the draw.
			var map = BaseList<StageEvent>.FindBy<int>( "id" , this.stage_event_id );
			return map.Lot( include_alchemy );
		}

		/// <summary>
		/// エネミーをランダムで取得
		/// </summary>
		public StageEnemy LotEnemy()
		{
			// Bosses never come out of this draw, because StageEnemyGroup.Lot only draws from
			// non-boss rows.
			return this.enemys.Lot();
		}
	}

	public class Stages:BaseList<Stage>
	{
	}
}
