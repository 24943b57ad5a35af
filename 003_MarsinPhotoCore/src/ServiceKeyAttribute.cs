/*
 * Marks a service for keyed registration: a non-null Key makes ModuleBase register the type under
 * that key for the Service type. A type without the attribute gets a default instance whose Key is
 * null, so IsKeyed is false.
 */
using System;

namespace Mars.inPhoto.Core
{
    public class ServiceKeyAttribute : Attribute
    {
        public Type Service { get; set; }
        public object Key { get; set; }

        public static bool IsKeyed(Type type)
        {
            return type.GetServiceAttribute<ServiceKeyAttribute>().Key != null;
        }

        public static object GetKey(Type type)
        {
            return type.GetServiceAttribute<ServiceKeyAttribute>().Key;
        }

        public static Type GetServiceType(Type type)
        {
            return type.GetServiceAttribute<ServiceKeyAttribute>().Service;
        }
    }
}
