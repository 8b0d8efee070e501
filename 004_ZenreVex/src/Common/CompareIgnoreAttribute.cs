using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Marks a member that a comparison of two view models passes over (a service it holds, not
    /// its state); CompareNETObjects takes it in ComparisonConfig.AttributesToIgnore.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class CompareIgnoreAttribute : Attribute
    {
    }
}
