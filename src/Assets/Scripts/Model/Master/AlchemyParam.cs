/*
 * Exposes per-point alchemy settings (time, coin, comment) read from their master table; Alchemy
 * and AlchemyGroup find a row by its point.
 */
using System;

namespace App.Model.Master {
    [Serializable]
    public class AlchemyParam : Base {
        public int point { get{ return Get<int>("point"); } }
        public int time { get { return Get<int>("time"); } }
        public int coin { get { return Get<int>("coin"); } }
        public string comment { get{ return Get<string>("comment"); } }
    }

    public class AlchemyParams : BaseList <AlchemyParam> {
    }
}
