/*
 * Carries a numeric range on top of the settings that ShowWhenAttribute receives. Float overloads
 * fill fMin and fMax, and int overloads fill iMin and iMax, leaving the other pair at zero. Every
 * overload that takes a property name passes it to the base constructor, together with the
 * condition and the compared value where these are given.
 */
using UnityEngine;
using System;

public class RangeAttribute : ShowWhenAttribute
{
    public float fMin;
    public float fMax;
    public int iMin;
    public int iMax;

    /// <summary>
    /// The overload is chosen by argument types: Range(0f, 1f) or Range(0, 1.5f) land here because
    /// an int converts to float, while Range(0, 10) picks the int constructor below.
    /// </summary>
    public RangeAttribute(float min, float max)
    {
        fMin = min;
        fMax = max;
    }

    public RangeAttribute(float min, float max, string propertyName) : base(propertyName)
    {
        fMin = min;
        fMax = max;
    }

    /// <summary>
    /// The condition and the compared value go to ShowWhenAttribute; the five overloads of each
    /// family differ only in the type of that value.
    /// </summary>
    public RangeAttribute(float min, float max, string propertyName, Condition cond, bool value) : base(propertyName, cond, value)
    {
        fMin = min;
        fMax = max;
    }

    public RangeAttribute(float min, float max, string propertyName, Condition cond, float value) : base(propertyName, cond, value)
    {
        fMin = min;
        fMax = max;
    }

    public RangeAttribute(float min, float max, string propertyName, Condition cond, int value) : base(propertyName, cond, value)
    {
        fMin = min;
        fMax = max;
    }

    public RangeAttribute(float min, float max, string propertyName, Condition cond, UnityEngine.Object value) : base(propertyName, cond, value)
    {
        fMin = min;
        fMax = max;
    }

    public RangeAttribute(float min, float max, string propertyName, Condition cond, string value) : base(propertyName, cond, value)
    {
        fMin = min;
        fMax = max;
    }

    /// <summary>
    /// Chosen when both bounds are ints; the float pair then stays at 0 and 0.
    /// </summary>
    public RangeAttribute(int min, int max)
    {
        iMin = min;
        iMax = max;
    }

    public RangeAttribute(int min, int max, string propertyName) : base(propertyName)
    {
        iMin = min;
        iMax = max;
    }

    public RangeAttribute(int min, int max, string propertyName, Condition cond, bool value) : base(propertyName, cond, value)
    {
        iMin = min;
        iMax = max;
    }

    public RangeAttribute(int min, int max, string propertyName, Condition cond, float value) : base(propertyName, cond, value)
    {
        iMin = min;
        iMax = max;
    }

    public RangeAttribute(int min, int max, string propertyName, Condition cond, int value) : base(propertyName, cond, value)
    {
        iMin = min;
        iMax = max;
    }

    public RangeAttribute(int min, int max, string propertyName, Condition cond, UnityEngine.Object value) : base(propertyName, cond, value)
    {
        iMin = min;
        iMax = max;
    }

    public RangeAttribute(int min, int max, string propertyName, Condition cond, string value) : base(propertyName, cond, value)
    {
        iMin = min;
        iMax = max;
    }
}
