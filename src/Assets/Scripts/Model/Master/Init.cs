/*
 * Waits a frame at a time until NCMB reports it is initialized, then starts the asynchronous
 * download of every master table.
 */
using System.Collections.Generic;
using NCMB;
using UnityEngine;

namespace App.Model.Master {
    public class Init {
        public static int Inited = 0;
        /// <summary>
        /// Each successful table download adds one, and Do starts fourteen tables, so Done turns
        /// true only after all of them have loaded.
        /// </summary>
        public static bool Done{ get{ return Inited >= 14 ;} }
        public static System.Collections.IEnumerator Do(){
            Debug.Log( NCMBSettings.Initialized );
            while ( !NCMBSettings.Initialized) {
                yield return null;
            }
            Alchemys.Init();
            AlchemyParams.Init();
            AlchemyScraps.Init();
            DropCoins.Init();
            DropItems.Init();
            Enemys.Init();
            Items.Init();
            Levels.Init();
            PurchaseItems.Init();
            Scenarios.Init();
            Shops.Init();
            Stages.Init();
            StageEnemys.Init();
            StageEvents.Init();
        }
    }
}
