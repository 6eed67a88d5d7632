/*
 * Declares an empty sealed marker attribute that may only be placed on parameters.
 */
#pragma warning disable 1591

namespace TORLANOR.ThermaDataWiFi.AutoArchiving.Common.Annotations
{
    using System;

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class InvokerParameterNameAttribute : Attribute
    {
    }
}
