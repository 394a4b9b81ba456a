using System.Windows;

namespace GameHelper
{
    /// <summary>
    /// Key input of the game's page; the game is played with the mouse, so no keys are read.
    /// </summary>
    public class KeyHandler
    {
        public KeyHandler(FrameworkElement parent)
        {
        }
    }
}
