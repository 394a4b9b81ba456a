/*
 * Tests CollisionHelper.IsHit on circles, rectangles and segments, each built around an owner
 * object. It also checks that IsHit follows a shape's next chain in either argument order and
 * passes over a target whose IsToCheck is false.
 */
using System.Windows;
using GameHelper.Collisions;
using Xunit;
using static GameHelper.Collisions.CollisionHelper;

namespace StrikeBeatrice.Tests
{
    public class CollisionTests
    {
        static GameHelper.Model.Object At(double x, double y) => new GameHelper.Model.Object { position = new Point { X = x, Y = y } };

        [Fact]
        public void EachPairOfShapesHitsByItsOwnRule()
        {
            CollisionCircle circle = new CollisionCircle(At(0, 0)) { radius = 5 };
            // Centres 8 apart against radii summing to 9, so the circles overlap.
            Assert.True(IsHit(circle, new CollisionCircle(At(8, 0)) { radius = 4 }));
            Assert.False(IsHit(circle, new CollisionCircle(At(-7, -7)) { radius = 4 }));
            // The owner is at 20 and the shape's position X is -12, and the test expects a centre
            // 8 from the origin, a hit as above.
            Assert.True(IsHit(circle, new CollisionCircle(At(20, 0)) { radius = 4, position = new Point { X = -12 } }));

            CollisionRect rect = new CollisionRect(At(0, 0)) { width = 10, height = 10 };
            Assert.True(IsHit(rect, new CollisionRect(At(5, 5)) { width = 10, height = 10 }));
            // Rectangles that meet only along x = 10 are expected not to hit.
            Assert.False(IsHit(rect, new CollisionRect(At(10, 0)) { width = 10, height = 10 }));
            Assert.False(IsHit(rect, new CollisionRect(At(5, 5)) { width = 10, height = 10, indexX = 5 }));

            // From (10, 0) to (-10, 0), 1 wide.
            CollisionSegment segment = new CollisionSegment(At(0, 0)) { length = 20, width = 1 };
            CollisionCircle above = new CollisionCircle(At(5, 3)) { radius = 2 };
            Assert.True(IsHit(above, segment));
            Assert.True(IsHit(segment, above));
            // The centre is 4 past the segment's end at (10, 0), twice the radius, so it misses.
            Assert.False(IsHit(segment, new CollisionCircle(At(14, 0)) { radius = 2 }));
        }

        [Fact]
        public void ChainsAreFollowedAndUncheckedShapesSkipped()
        {
            GameHelper.Model.Object owner = At(0, 0);
            CollisionCircle far = new CollisionCircle(owner) { radius = 1, position = new Point { X = 100 } };
            far.next = new CollisionCircle(owner) { radius = 1 };
            CollisionCircle target = new CollisionCircle(At(1, 0)) { radius = 1 };

            // Only far.next, at the origin 1 from the target, is in reach, since far itself sits
            // 100 away.
            Assert.True(IsHit(far, target));
            Assert.True(IsHit(target, far));
            target.IsToCheck = false;
            Assert.False(IsHit(far, target));
        }
    }
}
