/*
 * Scenario rows hold the message steps for each stage. Scenarios.CreateGroup gathers a stage's
 * rows into a ScenarioGroup, which the caller steps through with hasNext and GetNext.
 * isChangeResource reports when the picture changes between steps.
 */
using UnityEngine;
using System.Collections.Generic;

namespace App.Model.Master
{
	/// <summary>
	/// シナリオ
	/// </summary>
	[System.Serializable]
	public class Scenario:Base
	{
		public int stage_id {get{ return Get<int>( "stage_id" );}}
		public int idx {get{ return Get<int>( "idx" );}}
		public int resource_no {get{ return Get<int>( "resource_no" );}}
		/// <summary>
		/// Turns the two-character sequence backslash-n in the data into a real line break.
		/// </summary>
		public string message {get{ return Get<string>( "message" ).Replace( "\\n" , "\n" );}}
		public string resourceName
		{ 
			// Stage 3 with resource_no 2 gives "end/end_03_2".
			get{ return string.Format( "end/end_{0:D2}_{1}", this.stage_id , this.resource_no ) ; }
		}
	}

	public class Scenarios:BaseList<Scenario>
	{
		public static ScenarioGroup CreateGroup( int id )
		{
			return new ScenarioGroup( id , BaseList<Scenario>.FindAllBy<int>( "stage_id" , id ) );
		}
	}

	public class ScenarioGroup:BaseGroup<Scenario>
	{
		/// <summary>
		/// 内部インデックス
		/// </summary>
		int idx = 0;

		/// <summary>
		/// 最大
		/// </summary>
		int max = 0;

		Scenario before;
		Scenario after;

		public ScenarioGroup( int id , List<Scenario> list ):base( id, list )
		{
			max = list.Count;
			idx = 0;
		}

		/// <summary>
		/// Turns false once GetNext has been called as many times as there are rows.
		/// </summary>
		public bool hasNext { get { return idx < max; } }

		public bool isChangeResource
		{
			get {
				// Before the second GetNext, before is still null, so the first step always counts
				// as a change.
				if( before == null )
				{
					return true;
				}
				if( after == null )
				{
					return false;
				}
				return before.resource_no != after.resource_no;
			}
		}

		public Scenario GetNext()
		{
			// The index is incremented before the lookup, so the first call fetches idx 1. Rows
			// are expected to be numbered 1 to Count, and a gap in the numbering yields null.
			++idx;
			if( after != null )
			{
				before = after;
			}
			after = list.Find( x => x.idx == idx );
			return after;
		}
	}
}
