/*
 * Axis-aligned box shape for IsHitRect: a corner offset given by indexX and indexY, and a size
 * given by width and height.
 */
using System;
using System.Windows;

namespace GameHelper.Collisions
{
    public class CollisionRect : Collision
    {
        public double indexX;
        public double indexY;
        public double width;
        public double height;
        public CollisionRect(GameHelper.Model.Object owner)
            : base(owner)
        {
        }
    }
}
