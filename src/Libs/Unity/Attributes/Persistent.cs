using System;

namespace Libs.Unity.Attributes
{
    /// <summary>
    /// Marks a field whose value is kept across runs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class Persistent : Attribute
    {
    }
}
