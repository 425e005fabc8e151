using UnityEngine;

namespace Game
{
    /// <summary>
    /// A colour as a save writes it: "r,g,b,a" in 0-255.
    /// </summary>
    public class MYColor
    {
        private Color32 _color;

        public MYColor(Color color)
        {
            _color = color;
        }

        public override string ToString()
        {
            return _color.r + "," + _color.g + "," + _color.b + "," + _color.a;
        }
    }
}
