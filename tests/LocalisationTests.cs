using Xunit;

public class LocalisationTests
{
	[Fact]
	public void SplitIntoLinesBreaksAfterTheCountAtASeparator()
	{
		Assert.Equal("ab cd \nef", GameManager.SplitIntoLines("ab cd ef", 3));
		Assert.Equal("abcdef", GameManager.SplitIntoLines("abcdef", 2));
	}
}
