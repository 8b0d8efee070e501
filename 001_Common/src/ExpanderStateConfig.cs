/*
 * Keeps a config object together with the name of one of its properties, both given at
 * construction.
 */
namespace Common
{
    public static partial class ExpanderExtensions
    {
        private partial class ExpanderStateConfig
        {
            public ExpanderStateConfig(object config, string propertyName)
            {
                _config = config;
                _propertyName = propertyName;
            }
        }
    }
}
