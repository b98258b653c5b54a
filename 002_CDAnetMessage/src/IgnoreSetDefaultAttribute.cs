using System;

namespace CDAnetMessage
{
    /// <summary>
    /// Marks a property that ReflectionHelper.SetDefaultValue must leave alone, such as the named
    /// aliases that share their backing field with a field-code property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoreSetDefaultAttribute : Attribute
    {
    }
}
