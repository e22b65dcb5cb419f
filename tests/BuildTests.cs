using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BuildTests
{
    [Fact]
    public void CashSeedsTen()
    {
        Assert.Equal(10, MyGameConstants.getCash());
    }
}
