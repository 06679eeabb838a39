/*
 * Coin drop rows give a coin range and a weight. DropCoinGroup.Lot picks one of the rows sharing
 * an id by weight, then returns a random amount from that row's range.
 */
using System;
using System.Collections.Generic;

namespace App.Model.Master {
    [Serializable]
    public class DropCoin : Base, ILotable {
        public int id { get{ return Get<int>("id"); } }
        public int min{ get{ return Get<int>("min"); } }
        public int max{ get{ return Get<int>("max"); } }
        public int ratio{ get{ return Get<int>("ratio"); } }

        public int getCoin {
            // max is exclusive, so min 10 and max 16 give 10 to 15.
            get { return Util.Rand(min,max);
            }
        }

        /// <summary>
        /// Counts of 5 or more map to item/item_02 and smaller counts to item/item_01.
        /// </summary>
        public static string GetPath( int num ){
            if( num >= 5 ){
                return string.Format("item/item_{0:D2}",2);
            }else{
                return string.Format("item/item_{0:D2}",1);
            }
        }
    }

    public class DropCoins : BaseList <DropCoin> {
        public static DropCoinGroup CreateGroup( int id ){
            return new DropCoinGroup( id, FindAllBy<int>( "id",id ) );
        }
    }

    public class DropCoinGroup : BaseGroup<DropCoin> {
        public DropCoinGroup( int id, List<DropCoin> list ):base(id,list){
        }
        public int Lot(){
            return Util.LotList<DropCoin>( list ).getCoin;
        }
    }
}
