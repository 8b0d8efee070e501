/*
 * Attribute that attaches a settable description key string to fields only.
 */
using System;

namespace ZenreVex.Model
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ActionParAttribute : Attribute
    {
        public string DescriptionKey { get; set; }
    }
}
