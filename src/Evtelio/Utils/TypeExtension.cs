using System;

namespace Evtelio.Utils
{
    public static class TypeExtension
    {
        /// <summary>
        /// True when the type is the given base type or derives from it.
        /// </summary>
        public static bool InheritsFrom(this Type type, Type baseType)
        {
            return baseType.IsAssignableFrom(type);
        }
    }
}
