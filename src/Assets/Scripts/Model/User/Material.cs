/*
 * Holds the player's material inventory. Material pairs an item id with a count, and Materials
 * keeps those pairs in a list sorted by id. Materials adds to counts, consumes them and reports
 * how many of an id are held.
 */
using UnityEngine;
using System.Collections.Generic;
using App.Model.Master;

namespace App.Model.User
{
	/// <summary>
	/// 素材コンテナ
	/// </summary>
	[System.Serializable]
	public class Material
	{
		public int id;
		public int num;

		public Item Master
		{
			// Resolved from the Material item master on every read; nothing is cached.
			get{ return Items.Find( ItemType.Material , this.id ) ;}
		}
	}

	/// <summary>
	/// 素材
	/// </summary>
	[System.Serializable]
	public class Materials
	{
		public List<Material> list = new List<Material>();

		public Material Find( int id )
		{
			// Ids stay unique in the list, because Add merges into an existing entry instead of
			// appending a new one.
			return this.list.Find( x => x.id == id );
		}

		/// <summary>
		/// 指定アイテムの数を返す
		/// </summary>
		public int Num( int id )
		{
			Material m = this.Find ( id );
			return ( m == null ) ? 0 : m.num;
		}

		/// <summary>
		/// 追加
		/// </summary>
		public void Add( int id , int num = 1)
		{
			Material m = this.Find ( id );
			if ( m != null )
			{
				m.num += num;
			}
			else
			{

				var data = new Material(){ id = id , num =  num };
				this.list.Add ( data );
			
				// A new id is appended and then the list is re-sorted in ascending order. Adding
				// id 5 to ids [3, 7] gives [3, 5, 7].
				this.list.Sort( (Material x , Material y) => {
					if( x.id < y.id )
					{
						return -1;
					}
					if( x.id == y.id )
					{
						return 0;
					}
					return 1;
				} );
			}
		}

		/// <summary>
		/// 素材を使用する
		/// </summary>
		public bool Use( int id , int num = 1)
		{
			Material m = this.Find ( id );
			// Fails without any change when the id is missing or the count is short. Using exactly
			// the held count removes the entry, so Use never leaves a zero count behind.
			if (m == null || m.num < num)
			{
				return false;
			}
			else if ( m.num == num )
			{
				list.Remove( m );
			}
			else
			{
				m.num -= num;
			}
			return true;
		}

		/// <summary>
		/// 指定の数が所持しているかどうか
		/// </summary>
		public bool Has( int id , int num = 1 )
		{
			var m = this.Find( id );
			return ( m != null && m.num >= num );
		}
	}
}
