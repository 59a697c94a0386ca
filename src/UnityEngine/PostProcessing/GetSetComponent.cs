/*
 * Unity PropertyAttribute subclasses that only carry values given at the attribute site, such as a
 * name, a lower bound or a method name, for inspector code that reads them; none of them hold any
 * behaviour.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

namespace UnityEngine.PostProcessing
{
    public sealed class GetSetAttribute : PropertyAttribute
    {
        public readonly string name;
        /// <summary>
        /// The only field here that is not readonly; the constructor never sets it, so it starts
        /// false.
        /// </summary>
        public bool dirty;

        public GetSetAttribute(string name)
        {
            this.name = name;
        }
    }
    
    public sealed class MinAttribute : PropertyAttribute
    {
        public readonly float min;

        public MinAttribute(float min)
        {
            this.min = min;
        }
    }

    /// <summary>
    /// Track balls are a color-wheel with an extra hue slider.
    /// For more information see:
    /// http://en.wikipedia.org/wiki/Color_wheel
    /// http://en.wikipedia.org/wiki/HSL_and_HSV
    /// </summary>
    public sealed class TrackballAttribute : PropertyAttribute
    {
        public readonly string method;

        public TrackballAttribute(string method)
        {
            this.method = method;
        }
    }
    
    public sealed class TrackballGroupAttribute : PropertyAttribute
    {
        public TrackballGroupAttribute()
        {
        }
    }
}
