/*
 * Game object that holds only a position; collision shapes take one as their owner.
 */
using System.Windows;

namespace GameHelper.Model
{
    //ゲーム内の物体
    public class Object
    {
        public Point position;
    }
}
