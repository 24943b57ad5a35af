/*
 * Looks for an attribute on the type itself, then on its interfaces, and otherwise returns a new
 * default instance, so callers never get null. For example, a type with no attribute anywhere
 * yields new T().
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Mars.inPhoto.Core
{
    public static class ServiceAttributeExtensions
    {
        public static T GetServiceAttribute<T>(this Type type) where T : class, new()
        {
            var getCustomAttribute = new Func<Type, T>(t => Attribute.GetCustomAttribute(t, typeof(T), true) as T);

            IEnumerable<T> atts = type.GetInterfaces().Select(getCustomAttribute);

            T att = getCustomAttribute(type) ?? atts.FirstOrDefault(x => x != null);
            return att ?? (new T());
        }
    }
}
