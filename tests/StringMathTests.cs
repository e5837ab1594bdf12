/*
 * Checks that a price equal to the hearts held counts as payable and leaves zero.
 */
using Xunit;

public class StringMathTests
{
    [Fact]
    public void PriceEqualToHeartsHeldIsPayable()
    {
        Assert.True(StringMath.isBiggerHigh("100", "100"));
        Assert.False(StringMath.isBiggerHigh("99", "100"));
        Assert.Equal("0", StringMath.SubNumString("100", "100"));
    }
}
