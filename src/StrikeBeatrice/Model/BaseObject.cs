/*
 * Base for on-screen objects: each keeps its UserControl and defines its own removal.
 */
using System.Windows.Controls;

namespace StrikeBeatrice.Model
{
    //画面上の物体の基底
    public abstract class BaseObject
    {
        public UserControl usercontrol;

        public abstract void Remove();
    }
}
