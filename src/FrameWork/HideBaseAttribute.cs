/*
 * An attribute that keeps the property names passed to it and returns that same array from
 * HiddenProperties.
 */
using System;

namespace FrameWork
{
    public class HideBaseAttribute : Attribute
    {
        private string[] _props;

        public HideBaseAttribute(params string[] props)
        {
            _props = props;
        }

        public string[] HiddenProperties
        {
            get { return _props; }
        }
    }
}
