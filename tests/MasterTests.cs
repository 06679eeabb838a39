/*
 * Checks the master-data plumbing on private row types, because BaseList<T>.list is static per
 * type and this keeps the real tables untouched. Tab-separated text is read into rows keyed by its
 * header line, and rows are looked up by the typed value of a column. It also checks weighted
 * drawing by ratio, cumulative level exp from the shipped table, and a material bag that stays
 * sorted by id. Each Load replaces what the previous Load put in Rows.list.
 */
using System.IO;
using System.Linq;
using App.Model.Master;
using App.Model.User;
using Xunit;

public class MasterTests
{
	// Own row types: BaseList<T>.list is static, so the real tables are never touched.
	class Row : Base, ILotable { public int ratio => Get<int>("ratio"); }
	class Rows : BaseList<Row> { }

	/// <summary>
	/// Each call refills Rows.list from the text. The checks after the second and third loads show
	/// that no rows survive from a previous load.
	/// </summary>
	static void Load(string text) { Rows.Read(new StringReader(text)); }

	static int[] Ids(System.Collections.Generic.IEnumerable<Row> rows) { return rows.Select(r => r.Get<int>("id")).ToArray(); }

	[Fact]
	public void ReadTakesTheHeaderAsKeysAndEachLaterLineAsARowConvertedByGet()
	{
		// The second data row has an empty ratio cell. The trailing newline adds no third row, so
		// the count stays 2.
		Load("name\tid\tratio\nスライム\t12\t5\nこうもり\t7\t\n");
		Assert.Equal(2, Rows.list.Count);
		Assert.Equal(new[] { 12, 7 }, Ids(Rows.list));
		Assert.Equal("スライム", Rows.list[0].Get<string>("name"));
		Assert.Equal(5, Rows.list[0].ratio);
		// Get converts the same cell to whichever type is asked for: "12" reads as an int here and
		// as a long on this line.
		Assert.Equal(12L, Rows.list[0].Get<long>("id"));
		// An empty cell read as a string comes back as "", not null.
		Assert.Equal("", Rows.list[1].Get<string>("ratio"));

		Load("id\tratio\n3\t1\n");
		Assert.Equal(new[] { 3 }, Ids(Rows.list));
		// Input with only a header line yields an empty list.
		Load("id\tratio\n");
		Assert.Empty(Rows.list);
	}

	[Fact]
	public void FindersMatchOnTheTypedValueOfAColumn()
	{
		// Rows 1 and 3 share kind "a" and ratio 5, so the finders below can show first-match and
		// all-matches behaviour.
		Load("id\tkind\tratio\n1\ta\t5\n2\tb\t0\n3\ta\t5\n");
		Assert.True(Rows.Exists("kind", "b"));
		Assert.False(Rows.Exists("id", 4));
		Assert.Equal(2, Rows.FindBy("id", 2).Get<int>("id"));
		// FindBy returns the first match in file order: id 1, not id 3.
		Assert.Equal(1, Rows.FindBy("ratio", 5).Get<int>("id"));
		// FindBy gives null when no row matches, while FindAllBy gives an empty sequence.
		Assert.Null(Rows.FindBy("kind", "c"));
		Assert.Equal(new[] { 1, 3 }, Ids(Rows.FindAllBy("kind", "a")));
		Assert.Empty(Rows.FindAllBy("id", 9));
	}

	[Fact]
	public void LotListDrawsByRatioAndNeverAZeroRatioRow()
	{
		// Weights 1000 and 3000 out of 4000 put about 1000 and 3000 of the 4000 draws on ids 2 and
		// 4. The two zero-ratio rows must get none.
		Load("id\tratio\n1\t0\n2\t1000\n3\t0\n4\t3000\n");
		// Five slots let ids 1 to 4 index the array directly, leaving slot 0 unused.
		var counts = new int[5];
		for (int i = 0; i < 4000; i++) counts[App.Model.Master.Util.LotList(Rows.list).Get<int>("id")]++;
		Assert.Equal(0, counts[1] + counts[3]);
		// The bounds allow 150 either side of the expected count.
		Assert.InRange(counts[2], 850, 1150);
		Assert.InRange(counts[4], 2850, 3150);
	}

	[Fact]
	public void LevelsCountCumulativeExpFromTheShippedTable()
	{
		// Game.Start loads the shipped tables, Level among them.
		Game.Start();
		// Level.csv exp: 10,15,20,25,30,40,50,60,80 to leave levels 1..9
		Assert.Equal(new[] { 0, 10, 25, 45, 70, 100, 140, 190, 250, 330 }, Levels.exp_map.Values.ToArray());
		Assert.Equal(1, Levels.CheckReachLevel(0));
		// 9 exp is one short of the 10 needed for level 2.
		Assert.Equal(1, Levels.CheckReachLevel(9));
		Assert.Equal(2, Levels.CheckReachLevel(10));
		// 44 is one short of 45, so the level is still 3.
		Assert.Equal(3, Levels.CheckReachLevel(44));
		// Any total past the last sum stays at level 10, the top of the table.
		Assert.Equal(10, Levels.CheckReachLevel(99999));
		// GetNextExp(lv) is the cumulative exp needed to leave lv. At level 10 there is no next
		// step, so it is 0.
		Assert.Equal(10, Levels.GetNextExp(1));
		Assert.Equal(330, Levels.GetNextExp(9));
		Assert.Equal(0, Levels.GetNextExp(10));
	}

	[Fact]
	public void MaterialsStaySortedAddUpAndAreUsedOnlyWhenEnough()
	{
		var m = new Materials();
		m.Add(5, 2);
		// Add without a count adds one. A second Add of id 5 sums 2+3=5, and ids come out sorted
		// 1, 3, 5 despite being added as 5, 1, 3.
		m.Add(1);
		m.Add(3, 4);
		m.Add(5, 3);
		Assert.Equal(new[] { 1, 3, 5 }, m.list.ConvertAll(x => x.id));
		Assert.Equal(new[] { 1, 4, 5 }, m.list.ConvertAll(x => x.num));
		Assert.True(m.Has(5, 5));
		Assert.False(m.Has(5, 6));
		Assert.False(m.Has(2));

		// Use refuses when fewer are held than asked (4 < 5) or the id is absent, and leaves the
		// count as it was.
		Assert.False(m.Use(3, 5));
		Assert.False(m.Use(2));
		Assert.Equal(4, m.Num(3));
		Assert.True(m.Use(3, 3));
		Assert.Equal(1, m.Num(3));
		// Using the whole stack removes the entry instead of leaving a zero count.
		Assert.True(m.Use(5, 5));
		Assert.Equal(new[] { 1, 3 }, m.list.ConvertAll(x => x.id));
		Assert.False(m.Has(5));
	}
}
