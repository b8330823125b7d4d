/*
 * The rules that need no layout: BlockRate's rows, the hit tests and colliders, ItemProperty's
 * descriptions.
 */
using TalroDor.BallX;
using UnityEngine;
using UnityEngine.UI;

public class RulesTests
{
    [Theory]
    [InlineData(4, 2, 4, 1, 2)]
    [InlineData(5, 3, 5, 3, 3)]
    [InlineData(1000, 3, 4, 3, 4)]
    public void BlockRateTakesTheRowOfTheFirstTurnLimitReached(int turn, int blockMin, int blockMax, int doubleMin, int doubleMax)
    {
        // Fifty calls per turn check that every draw falls within the row's range.
        for (int i = 0; i < 50; i++)
        {
            BlockRateDetail detail = BlockRate.action(turn);
            Assert.InRange(detail.blcokNum, blockMin, blockMax);
            Assert.InRange(detail.doubleNum, doubleMin, doubleMax);
        }
        Assert.Equal(turn == 1000 ? 3 : 2, BlockRate.action(turn).doubleRateTimes);
    }

    [Fact]
    public void BlockRatePastTheLastRowGivesNoBlocks()
    {
        // A turn past every row yields zero blocks.
        Assert.Equal(0, BlockRate.action(100000).blcokNum);
    }

    [Fact]
    public void RectHitTestCountsEdgesAndCornersByDistance()
    {
        // A square centred at (1, 1) with side 2 spans 0 to 2 on each axis.
        Vector3 square = new Vector3(1, 1, 0);
        Assert.True(HitTest.CheckHitRect(square, 2, new Vector3(1, 1, 0), 0.1f));
        // At the edge, a radius-0.5 circle at x 2.5 reaches exactly 2.0 and counts. At x 2.6 it
        // falls 0.1 short.
        Assert.True(HitTest.CheckHitRect(square, 2, new Vector3(2.5f, 1, 0), 0.5f));
        Assert.False(HitTest.CheckHitRect(square, 2, new Vector3(2.6f, 1, 0), 0.5f));
        // At a corner, (2.3, 2.3) is about 0.42 from (2, 2), inside 0.5. (2.4, 2.4) is about 0.57
        // away, so it misses even though its bounding box overlaps.
        Assert.True(HitTest.CheckHitRect(square, 2, new Vector3(2.3f, 2.3f, 0), 0.5f));
        Assert.False(HitTest.CheckHitRect(square, 2, new Vector3(2.4f, 2.4f, 0), 0.5f));
        Assert.False(HitTest.CheckHitRect(square, 2, new Vector3(-0.4f, -0.4f, 0), 0.5f));
    }

    [Fact]
    public void CirclesThatOnlyTouchDoNotHit()
    {
        // Radii 2 and 3 sum to 5. A gap of 4.9 hits, while a gap of exactly 5 only touches and
        // misses, in either argument order.
        Assert.True(HitTest.CheckHitCircle(Vector3.zero, 2, new Vector3(4.9f, 0, 0), 3));
        Assert.False(HitTest.CheckHitCircle(Vector3.zero, 2, new Vector3(5, 0, 0), 3));
        Assert.False(HitTest.CheckHitCircle(new Vector3(5, 0, 0), 3, Vector3.zero, 2));
        // CircleCollider counts a point on the rim, at distance 1 from a radius-1 centre, as a
        // hit.
        Assert.True(new CircleCollider { x = 0, y = 0, r = 1 }.CheckHit(1, 0));
    }

    [Fact]
    public void PointInTriangleIncludesTheEdges()
    {
        Vector3 a = Vector3.zero, b = new Vector3(0, 1, 0), c = new Vector3(1, 0, 0);
        Assert.True(HitTest.CheckPointInTriangle(new Vector3(0.25f, 0.25f, 0), a, b, c));
        // (0.5, 0.5) lies on the hypotenuse x + y = 1 and counts as inside. (0.6, 0.6) sums to
        // 1.2, and (-0.1, 0.5) lies left of x = 0.
        Assert.True(HitTest.CheckPointInTriangle(new Vector3(0.5f, 0.5f, 0), a, b, c));
        Assert.False(HitTest.CheckPointInTriangle(new Vector3(0.6f, 0.6f, 0), a, b, c));
        Assert.False(HitTest.CheckPointInTriangle(new Vector3(-0.1f, 0.5f, 0), a, b, c));
    }

    [Fact]
    public void RectanglesOverlapWhenTheyShareAnEdge()
    {
        var rect = new RectCollider { minX = 0, minY = 0, maxX = 2, maxY = 2 };
        // The rectangles share only the corner (2, 2) and still hit. A 0.1 gap does not.
        Assert.True(rect.CheckHit(new RectCollider { minX = 2, minY = 2, maxX = 3, maxY = 3 }));
        Assert.False(rect.CheckHit(new RectCollider { minX = 2.1f, minY = 0, maxX = 3, maxY = 2 }));
    }

    [Fact]
    public void ItemDescriptionsAreNumberedLines()
    {
        var item = new ItemProperty
        {
            effectList = new[]
            {
                new ItemEffectProperty { type = ItemEffectType.extra_balls_game_star, value = 2 },
                new ItemEffectProperty { type = ItemEffectType.add_speed, value = 10 },
            },
        };
        // Effects are numbered from 1 and joined by "\n" with no trailing newline. add_speed
        // prints as a percent.
        Assert.Equal("1.Ball + 2\n2.Speed + 10%", item.GetDesc());
        Text text = new GameObject().AddComponent<Text>();
        item.GetDesc(text);
        Assert.Equal("1.Ball + 2\n2.Speed + 10%", text.text);
        Assert.Equal(string.Empty, new ItemProperty { effectList = new ItemEffectProperty[0] }.GetDesc());
    }
}
