/*
 * Plain result carriers. Result holds a success flag, a message and an optional value.
 * BattleResult holds a defeat's messages and drops, and AlchemyScrapResult holds the materials
 * returned by scrapping an alchemy.
 */
using UnityEngine;
using System.Collections.Generic;

namespace App.Model.User
{
	/// <summary>
	/// 結果
	/// 
	/// 流用推奨
	/// </summary>
	[System.Serializable]
	public class Result
	{
		public bool result;
		public string message;
		public object param;
	}

	public class BattleResult
	{
		public App.Model.Master.Item dropItem;
		public int dropCoin;
		public bool isLevelUp;
		public List<string> message = new List<string>();
	}

	public class AlchemyScrapResult
	{
		public bool result;
		public List<Material> list = new List<Material>();
		/// <summary>
		/// Maps each item id to the amount that was just added.
		/// </summary>
		public Dictionary<int,int> num_detail = new Dictionary<int,int>();
	}
}
