using System;
using ZenreVex.Hud;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
    /// <summary>
    /// Short label of an enum value, e.g. "PS".
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class AbbreviationAttribute : Attribute
    {
        public string Abbreviation { get; }

        public AbbreviationAttribute(string abbreviation)
        {
            Abbreviation = abbreviation;
        }
    }

    /// <summary>
    /// Display name of an enum value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class NameAttribute : Attribute
    {
        public string Name { get; }

        public NameAttribute(string name)
        {
            Name = name;
        }
    }

    /// <summary>
    /// Window class of a room's table windows.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ClassNameAttribute : Attribute
    {
        public string ClassName { get; }

        public ClassNameAttribute(string className)
        {
            ClassName = className;
        }
    }

    /// <summary>
    /// Marks a room whose own tables the program supports.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SupportedAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SideSoftwareAttribute : Attribute
    {
        public SideSoftware[] SideSoftware { get; }

        public SideSoftwareAttribute(params SideSoftware[] sideSoftware)
        {
            SideSoftware = sideSoftware;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HhConvertersAttribute : Attribute
    {
        public HhConverters[] HhConverters { get; }

        public HhConvertersAttribute(params HhConverters[] hhConverters)
        {
            HhConverters = hhConverters;
        }
    }
}
