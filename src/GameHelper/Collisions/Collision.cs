/*
 * Defines hit shapes that belong to a game object and tests pairs of them for overlap. Every shape
 * stores its owner, an offset from the owner's position, an enable flag and a link to a next
 * shape, so one object can carry a chain of shapes. CollisionHelper.IsHit picks a test from the
 * runtime types of the pair: circle with circle, rectangle with rectangle, or circle with segment
 * in either order. When that test misses, it recurses along both chains until some pair hits. Any
 * other pair of types, such as a rectangle and a circle, counts as a miss, and the chain walk goes
 * on.
 */
using System;
using System.Windows;

namespace GameHelper.Collisions
{
    //ヒットの形の基底
    public class Collision
    {
        /// <summary>
        /// Object whose position is added to the shape's offset to get stage coordinates in each
        /// test.
        /// </summary>
        public GameHelper.Model.Object Owner;
        /// <summary>
        /// Offset of the shape from its owner's position.
        /// </summary>
        public Point position;
        /// <summary>
        /// When false, any IsHit call given this shape returns false at once, before either chain
        /// is walked.
        /// </summary>
        public bool IsToCheck = true;
        /// <summary>
        /// The next shape of the same owner; IsHit follows the chain.
        /// </summary>
        public Collision next;

        public Collision(GameHelper.Model.Object owner)
        {
            Owner = owner;
        }
    }

    //ヒットの形の種類分
    public class CollisionSegment : Collision
    {
        /// <summary>
        /// Full length of the segment; GetEdgePoints puts half of it on each side of the centre.
        /// </summary>
        public double length;
        /// <summary>
        /// Added to the circle's radius in IsHitSegmentCircle, so it acts as the segment's reach on
        /// each side of the line.
        /// </summary>
        public double width;
        /// <summary>
        /// In radians, as Math.Cos and Math.Sin take it; 0 lays the segment along the X axis.
        /// </summary>
        public double angle;

        public CollisionSegment(GameHelper.Model.Object owner)
            : base(owner)
        {
        }

        //線分の両端の点を出す
        public void GetEdgePoints(out Point st, out Point ed)
        {
            st = new Point();
            ed = new Point();

            //角度的な
            double cos = Math.Cos(angle);
            double sin = Math.Sin(angle);
            //半分の長さ
            double hLength = length / 2;


            // The ends sit half the length either side of the owner's position along the angle;
            // for example, an owner at (5,5) with length 10 and angle 0 gives st (10,5) and ed
            // (0,5).
            st.X = this.Owner.position.X + (cos * hLength);
            st.Y = this.Owner.position.Y + (sin * hLength);


            ed.X = Owner.position.X - (cos * hLength);
            ed.Y = Owner.position.Y - (sin * hLength);

        }
    }


    public class CollisionHelper
    {

        //当たり判定の総チェック関数
        public static bool IsHit(Collision first, Collision second)
        {
            bool isHit = false;


            //おかしかったらすぐリターン

            if (first == null || second == null)
            {
                return false;
            }

            if (!first.IsToCheck || !second.IsToCheck)
            {
                return false;
            }


            //当たりを探す
            if (first is CollisionCircle && second is CollisionCircle)
            {
                isHit = CollisionHelper.IsHitCircles((CollisionCircle)first, (CollisionCircle)second);
            }

            else if (first is CollisionRect && second is CollisionRect)
            {
                isHit = CollisionHelper.IsHitRect((CollisionRect)first, (CollisionRect)second);
            }

            //線分と円のあたり判定
            else if (first is CollisionCircle && second is CollisionSegment)
            {
                // The circle-segment test always takes the circle first, whichever side it came
                // from, so both orders of the pair give the same result.
                isHit = IsHitSegmentCircle(first as CollisionCircle, second as CollisionSegment);
            }

            else if (second is CollisionCircle && first is CollisionSegment)
            {
                isHit = IsHitSegmentCircle(second as CollisionCircle, first as CollisionSegment);
            }


            // On a miss, first is paired with the rest of second's chain; that call also recurses
            // into first.next, so every pair across the two chains is tried before false comes
            // back.
            if (second.next != null && !isHit)
            {
                isHit = IsHit(first, second.next);
            }

            // Then the rest of first's chain is paired with the whole of second; the result is
            // true as soon as any pair hits.
            if (!isHit && first.next != null)
            {
                isHit = IsHit(first.next, second);
            }

            return isHit;
        }






        //丸と丸のあたり判定
        public static bool IsHitCircles(CollisionCircle first, CollisionCircle second)
        {
            //二つの物体の距離の判定
            double dRadius = first.radius + second.radius;
            // dx and dy are the differences of the two centres in stage coordinates, where each
            // centre is the owner position plus the offset.
            double dx = (first.position.X + first.Owner.position.X) - (second.position.X + second.Owner.position.X);
            double dy = (first.position.Y + first.Owner.position.Y) - (second.position.Y + second.Owner.position.Y);


            // Quick rejection when either positive difference already exceeds the radius sum;
            // negative differences fall through to the exact check below.
            if (dx > dRadius || dy > dRadius)
            {
                return false;
            }


            {
                //距離判定
                if (dx * dx + dy * dy <= dRadius * dRadius)
                {
                    // Squared distance is compared with the squared radius sum to skip a square
                    // root, and touching counts as a hit: radii 3 and 4 with centres (0,0) and
                    // (4,4) give 32 <= 49, a hit, while centres (0,0) and (5,5) give 50 > 49, a
                    // miss.
                    return true;
                }
            }

            return false;
        }

        //四辺のあたり判定
        public static bool IsHitRect(CollisionRect first, CollisionRect second)
        {
            // Each box's stage position is the owner position plus the shape offset, and indexX
            // and indexY shift its corner from there.
            double firstOffsetX = first.Owner.position.X + first.position.X;
            double secondOffsetX = second.Owner.position.X + second.position.X;

            double firstOffsetY = first.Owner.position.Y + first.position.Y;
            double secondOffsetY = second.Owner.position.Y + second.position.Y;

            double firstX = firstOffsetX + first.indexX;
            double firstXWidth = firstOffsetX + first.indexX + first.width;

            double secondX = secondOffsetX + second.indexX;
            double secondXWidth = secondOffsetX + second.indexX + second.width;


            double firstY = firstOffsetY + first.indexY;
            double firstYHeight = firstOffsetY + first.indexY + first.height;

            double secondY = secondOffsetY + second.indexY;
            double secondYHeight = secondOffsetY + second.indexY + second.height;


            // Strict comparisons mean that boxes which only share an edge do not hit; for example,
            // x ranges 0..10 and 10..20 fail on 10 > 10.
            if ((firstX < secondXWidth) && (firstXWidth > secondX) && (firstY < secondYHeight) && (firstYHeight > secondY))
            {
                return true;
            }
            return false;
        }


        public static bool IsHitSegmentCircle(CollisionCircle cir, CollisionSegment seg)
        {
            //計算のためにステージ座標もとめ
            double cirX = cir.Owner.position.X + cir.position.X;
            double cirY = cir.Owner.position.Y + cir.position.Y;


            //最短距離…
            double distance;

            //線分の両端の座標
            Point segSt; Point segEd;
            seg.GetEdgePoints(out segSt, out segEd);

            //計算用

            double vx = segEd.X - segSt.X;
            double vy = segEd.Y - segSt.Y;
            // v runs from the start to the end of the segment, and p runs from the circle centre
            // to the start.
            double px = segSt.X - cirX;
            double py = segSt.Y - cirY;

            double lengthSquared = vx * vx + vy * vy;

            // A zero-length segment is a single point, and the projection below would divide by
            // zero, so the distance to that point is used instead.
            if (lengthSquared == 0)
            {
                distance = Math.Sqrt(px * px + py * py);
            }
            else
            {
                double dot = vx * px + vy * py;

                // t is where the centre projects onto the segment, as a fraction of its length,
                // taken from -(p·v)/|v|²; it is then clamped to 0..1 so the nearest point stays
                // between the ends.
                double t = -(dot / lengthSquared);
                if (t < 0)
                {
                    t = 0;
                }
                if (t > 1)
                {
                    t = 1;
                }

                double nearestX = t * vx + segSt.X;
                double nearestY = t * vy + segSt.Y;

                distance = Math.Sqrt((nearestX - cirX) * (nearestX - cirX) + (nearestY - cirY) * (nearestY - cirY));

            }





            // Hit when the gap is within radius plus width. Example: an owner at (0,0) with length
            // 20 and angle 0 gives ends (10,0) and (-10,0); a circle at (0,5) gives t = 0.5,
            // nearest point (0,0) and distance 5, so radius 3 with width 2 hits.
            if (distance <= cir.radius + seg.width)
            {
                return true;
            }
            
            return false;
        }

    }
}
