/*
 * Each row gives a stage's weight for every kind of event. The table property wraps those weights
 * in LotTable entries, Util.LotList draws one entry by its ratio, and Lot returns the event type
 * of the drawn entry. Lot can also leave the Alchemy entry out of the draw.
 */
using UnityEngine;
using System.Collections.Generic;

namespace App.Model.Master
{
	/// <summary>
	/// ステージで表示するカテゴリの主データ
	/// </summary>
	[System.Serializable]
	public class StageEvent:Base
	{
		/// <summary>
		/// カテゴリ＆%のテーブル
		/// </summary>
		public class LotTable:ILotable{
			/// <summary>
			/// The event this entry stands for. Its ratio is the entry's weight in the draw.
			/// </summary>
			public StageEventType type;
			protected int _ratio;
			public LotTable( StageEventType t, int r )
			{
				this.type = t;
				this._ratio = r;
			}
			public int ratio{ get{ return this._ratio;} }
		}

		protected List<LotTable> _table;

		public StageEvent ()
		{
		}

		public int id {get{ return Get<int>( "id" );}}
		public int shop_ratio {get{ return Get<int>( "shop_ratio" );}}
		public int enemy_ratio {get{ return Get<int>( "enemy_ratio" );}}
		public int save_ratio {get{ return Get<int>( "save_ratio" );}}
		public int inn_ratio {get{ return Get<int>( "inn_ratio" );}}
		public int item_ratio {get{ return Get<int>( "item_ratio" );}}
		public int coin_ratio {get{ return Get<int>( "coin_ratio" );}}
		public int adcoin_ratio {get{ return Get<int>( "adcoin_ratio" );}}
		public int alchemy_ratio {get{ return Get<int>( "alchemy_ratio" );}}
		public int none_ratio {get{ return Get<int>( "none_ratio" );}}

		public List<LotTable> table
		{
			get{
				if( this._table == null )
				{
					// Built once with nine entries in a fixed order, reading each ratio at that
					// moment. Later reads reuse the same list, so ratios are not read again.
					this._table = new List<LotTable>() {
						new LotTable( StageEventType.None , none_ratio ) ,
						new LotTable( StageEventType.Shop , shop_ratio ) ,
						new LotTable( StageEventType.Enemy , enemy_ratio ) ,
						new LotTable( StageEventType.Save , save_ratio ) ,
						new LotTable( StageEventType.Inn , inn_ratio ) ,
						new LotTable( StageEventType.Item , item_ratio ) ,
						new LotTable( StageEventType.Coin , coin_ratio ) ,
						new LotTable( StageEventType.AdCoin , adcoin_ratio ) ,
						new LotTable( StageEventType.Alchemy , alchemy_ratio ) ,
					};
				}
				return this._table;
			}
		}

		/// <summary>
		/// イベント確率を返す
		/// </summary>
		public StageEventType Lot( bool include_alchemy = true )
		{
			if( include_alchemy )
			{
				return Util.LotList( this.table ).type;
			}
			// Alchemy is filtered out into a new list on each call, and the remaining weights are
			// passed on unchanged. With shop 30, enemy 60 and alchemy 10, the draw is shop 30
			// against enemy 60.
			return Util.LotList( this.table.FindAll( y => y.type != StageEventType.Alchemy ) ).type;
		}
	}

	public class StageEvents:BaseList<StageEvent>
	{
	}
}
