/*
 * Inspector attribute: the field is drawn only when the named property compares to the given
 * value by the condition. With a name alone the property is a bool that must be true; without a
 * name the field is always drawn.
 */
using UnityEngine;

public class ShowWhenAttribute : PropertyAttribute
{
    public enum Condition { Equal, NotEqual, Greater, Less, GreaterOrEqual, LessOrEqual }

    public readonly string propertyName;
    public readonly Condition condition;
    public readonly object comparedValue;

    public ShowWhenAttribute()
    {
    }

    public ShowWhenAttribute(string propertyName) : this(propertyName, Condition.Equal, true)
    {
    }

    public ShowWhenAttribute(string propertyName, Condition condition, object comparedValue)
    {
        this.propertyName = propertyName;
        this.condition = condition;
        this.comparedValue = comparedValue;
    }
}
