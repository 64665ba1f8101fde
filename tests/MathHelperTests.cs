/*
 * Checks MathHelper's number formatting and parsing: suffix names for large numbers, rounding down
 * to steps, and zero for text that is not a number.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MathHelperTests {

    [Theory]
    [InlineData(999, "999")]
    [InlineData(1500, "1.5k")]
    [InlineData(1e15, "1AA")]
    [InlineData(double.MaxValue, "max")]
    public void DoubleToBeautyTextNamesThousands(double number, string text) {
        Assert.Equal(text, MathHelper.DoubleToBeautyText(number));
    }

    [Theory]
    [InlineData(99.9, 99)]
    [InlineData(1234, 1230)]
    [InlineData(123456, 123440)]
    public void BeautifyNumbersRoundsDownToSteps(double number, double result) {
        Assert.Equal(result, MathHelper.BeautifyNumbers(number));
    }

    [Fact]
    public void StringToDoubleGivesZeroForText() {
        Assert.Equal(0, MathHelper.StringToDouble("abc"));
    }
}
