/*
 * Circle collision shape tied to a game object, with a settable radius.
 */
using System;
using System.Windows;

namespace GameHelper.Collisions
{
    public class CollisionCircle : Collision
    {
        public double radius;
        public CollisionCircle(GameHelper.Model.Object owner)
            : base(owner)
        {
        }
    }
}
