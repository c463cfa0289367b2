/*
 * Checks Util's text helpers: grouping scores by thousands, shortening nicknames, splitting
 * seconds into clock parts, and parsing price strings into a dictionary.
 */
using System.Collections.Generic;
using Xunit;

// Text rules the screens and the price parser rest on.
public class UtilTests
{
	[Fact]
	public void ScoresAreGroupedByThousands()
	{
		Assert.Equal("0", Util.GetCommaScore(0));
		Assert.Equal("999", Util.GetCommaScore(999));
		Assert.Equal("1,234,567", Util.GetCommaScore(1234567));
	}

	[Fact]
	public void LongNicknamesAreCutAndMissingOnesAreBlank()
	{
		Assert.Equal("Alice", Util.GetShortName("Alice", 10));
		// Cut to ten characters, "Bartholome", and then "..." is appended.
		Assert.Equal("Bartholome...", Util.GetShortName("Bartholomew Smith", 10));
		Assert.Equal(string.Empty, Util.GetShortName(null, 10));
	}

	[Fact]
	public void SecondsSplitIntoHoursMinutesAndSeconds()
	{
		// 3725 s = 1·3600 + 2·60 + 5, giving 1 h, 2 min, 5 s.
		Assert.Equal(new[] { 1, 2, 5 }, new[] { Util.getHourBySec(3725), Util.getMinuteBySec(3725), Util.getSecondBySec(3725) });
		Assert.Equal(new[] { 0, 0, 59 }, new[] { Util.getHourBySec(59), Util.getMinuteBySec(59), Util.getSecondBySec(59) });
	}

	[Fact]
	public void PriceEntriesSplitIntoFieldsWhoseValuesKeepTheirColons()
	{
		// Both '|' and ';' separate entries, and each entry splits only at its first colon, so
		// "PRICE:GOLD:30" yields key PRICE with value "GOLD:30".
		Dictionary<string, string> item = Util.StringToDictionary("PRICE:GOLD:30|QTY:5;CHAR:CHARA1", new char[] { '|', ';' });

		Assert.Equal("GOLD:30", item["PRICE"]);
		Assert.Equal("5", item["QTY"]);
		Assert.Equal("CHARA1", item["CHAR"]);
		Assert.True(Util.ContainsKey(item, "QTY"));
		// A null dictionary reports false instead of throwing.
		Assert.False(Util.ContainsKey(null, "QTY"));
		Assert.Equal(30, Util.GetInt("30"));
	}
}
