using System;

namespace Libs.Unity.Attributes
{
    /// <summary>
    /// Marks a field that YcBehaviour.Awake fills with the scene's object of the field's type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class MonoBean : Attribute
    {
    }
}
