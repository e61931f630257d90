using Microsoft.Xna.Framework;
namespace Diplomatie
{
    /// <summary>
    /// Settings holder; music and sound levels both start at 6.
    /// </summary>
    public class SaveInfo
    {
        public bool _FullScreen = false;
        public int _Music = 6;
        public int _Sound = 6;
        public int _Resolution = 1024; // 1024x768 or 1280x1024 or 1680x1050 or 1920x108

    }
}
