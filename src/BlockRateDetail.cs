/*
 * What BlockRate.action picks for the next row: how many bricks, how many of them carry a
 * doubled life, whether the doubling happens this turn, and by how many times.
 */
public class BlockRateDetail
{
    public int blcokNum;
    public int doubleNum;
    public bool doubleRate;
    public int doubleRateTimes;
}
