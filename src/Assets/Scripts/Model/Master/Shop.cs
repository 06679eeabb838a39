/*
 * Each shop row lists one item under a shared shop id. The item property resolves the referenced
 * Item master row lazily.
 */
using UnityEngine;

namespace App.Model.Master
{
	/// <summary>
	/// 店のアイテム
	/// </summary>
	[System.Serializable]
	public class Shop:Base
	{
		public Shop ()
		{
		}

		public int id {get{return Get<int>( "id" );}}

		public ItemType item_type {get{ return (ItemType) Get<int>( "item_type" );}}

		public int item_id {get{ return Get<int>( "item_id" );}}

		protected Item _item;

		public Item item
		{
			get{
				// A lookup that finds nothing leaves the cache null, so it is retried on the next
				// read.
				if( this._item == null )
				{
					this._item = Items.Find( item_type , item_id );
				}
				return this._item;
			}
		}
	}

	public class Shops:BaseList<Shop>
	{}
}
