/*
 * Item master rows expose typed fields read through Get from Base, plus type flags and a resource
 * path built from type and id. Items.Find looks up one row by type and id together.
 */
using UnityEngine;

namespace App.Model.Master
{
	[System.Serializable]
	public class Item:Base
	{
		public Item ()
		{
		}

		public ItemType type {get{return (ItemType) Get<int>( "type" );}}
		public int id {get{return Get<int>( "id" );}}
		public string name {get{return Get<string>( "name" );}}
		public float point {get{return Get<float>( "point" );}}

		/// <summary>
		/// 価格
		/// </summary>
		/// <value>The coin.</value>
		public int coin {get{ return Get<int>( "coin" );}}
		public bool isWeapon {get{ return type == ItemType.Weapon;}}
		public bool isArmor {get{ return type == ItemType.Armor;}}
		public bool isMaterial {get{ return type == ItemType.Material;}}
		public string resourcePath
		{
			get{
				// The id is zero-padded to two digits, so a weapon with id 5 gives
				// "weapon/weapon_05". Types other than these three get an empty string.
				switch( this.type )
				{
				case ItemType.Weapon:
					return string.Format( "weapon/weapon_{0:D2}" , id );
				case ItemType.Armor:
					return string.Format( "armor/armor_{0:D2}" , id );
				case ItemType.Material:
					return string.Format( "material/material_{0:D2}" , id );
				}
				return string.Empty;
			}
		}
	}

	public class Items:BaseList<Item>
	{
		public Items ()
		{
		}

		public static Item Find( ItemType type , int id )
		{
			// Both type and id must match, because ids repeat across item types. The first
			// matching row is returned.
			return list.Find( x => type == x.type && id == x.id );
		}
	}
}
