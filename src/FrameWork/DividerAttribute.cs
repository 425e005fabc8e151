/*
 * An inspector property attribute that only carries divider settings: a colour name, thickness,
 * width fraction and spacing. Their defaults are "white", 2, 1 and 5.
 */
using UnityEngine;

namespace FrameWork
{
    public class DividerAttribute : PropertyAttribute
    {
        public readonly float space = 5f;
        public readonly float thickness = 2;
        public readonly string color = "white";
        public float widthPct = 1;

        /// <summary>
        /// The colour-first overloads take thickness, then widthPct, then space, and leave unset
        /// values at their defaults.
        /// </summary>
        public DividerAttribute(string col, float thickness, float widthPct, float space)
        {
            color = col;
            this.thickness = thickness;
            this.widthPct = widthPct;
            this.space = space;
        }

        public DividerAttribute(string col, float thickness, float widthPct)
        {
            color = col;
            this.thickness = thickness;
            this.widthPct = widthPct;
        }
        public DividerAttribute(string col, float thickness)
        {
            color = col;
            this.thickness = thickness;
        }
        public DividerAttribute(string col)
        {
            color = col;
        }
        /// <summary>
        /// The number-only overloads put widthPct first and thickness second, and keep the colour
        /// "white".
        /// </summary>
        public DividerAttribute(float widthPct, float thickness, float space)
        {
            this.widthPct = widthPct;
            this.thickness = thickness;
            this.space = space;
        }

        public DividerAttribute(float widthPct, float thickness)
        {
            this.widthPct = widthPct;
            this.thickness = thickness;
        }
        public DividerAttribute(float widthPct)
        {
            this.widthPct = widthPct;
        }
        public DividerAttribute()
        {

        }

    }
}
