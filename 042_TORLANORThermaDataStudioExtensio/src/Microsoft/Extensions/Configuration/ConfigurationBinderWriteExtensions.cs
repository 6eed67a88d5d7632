/*
 * Keeps configuration values in step with objects that raise PropertyChanged. BindWithNotify fills
 * an object from its key, records the object's configuration and key in two static maps,
 * subscribes OnObjectNotify and then walks the object's properties. Notifying children and arrays
 * of them are bound recursively under key:Name or key:i, and other values are written back.
 * Afterwards, OnObjectNotify writes each changed property to key:Name or binds a newly assigned
 * notifying child.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Microsoft.Extensions.Configuration
{
    public static class ConfigurationBinderWriteExtensions
    {
        /// <summary>
        /// Keyed by the bound object itself and shared across all configurations; OnObjectNotify
        /// reads it to find where a sender's changes go.
        /// </summary>
        static readonly Dictionary<object, IConfiguration> ConfigurationDictionary = new Dictionary<object, IConfiguration>();
        static readonly Dictionary<object, string> ObjectKeyList = new Dictionary<object, string>();

        public static void BindWithNotify(this IConfiguration configuration, string key,
            INotifyPropertyChanged notifyObject)
        {
            // Both maps must hold the object before the loop below indexes them. Add throws
            // ArgumentException if the same object is bound twice.
            ConfigurationDictionary.Add(notifyObject, configuration);
            ObjectKeyList.Add(notifyObject, key);
            // Stored values are loaded first. Properties with no stored value keep their current
            // ones, which the loop then writes out.
            ConfigurationBinder.Bind(configuration, key, notifyObject);
            //Subscribe to object
            notifyObject.PropertyChanged += OnObjectNotify;

            var props = notifyObject.GetType().GetProperties();

            foreach (var prop in props)
            {
                if(prop.GetAccessors(true)[0].IsStatic)
                    continue;

                if (prop.PropertyType.IsArray)
                {
                    if (typeof(INotifyPropertyChanged).IsAssignableFrom(prop.PropertyType.GetElementType()))
                    {
                        var value =
                            (INotifyPropertyChanged[])notifyObject.GetType().GetProperty(prop.Name)?.GetValue(notifyObject);
                        if (value != null)
                        {
                            int i = 0;
                            foreach (var child in value)
                            {
                                // Elements are bound as key:0, key:1 and so on, in array order.
                                configuration.BindWithNotify(key + ":" + i.ToString(), child);
                                i++;
                            }
                        }
                    }
                    else
                    {
                        var value =
                            notifyObject.GetType().GetProperty(prop.Name)?.GetValue(notifyObject);
                        if (value != null)
                        {
                            // Goes through SetValue. For example, an int array {5, 7} in property
                            // Limits under Probe writes Probe:Limits:0 = 5 and Probe:Limits:1 = 7.
                            ConfigurationDictionary[notifyObject].SetValue(ObjectKeyList[notifyObject] + ":" + prop.Name, value);
                        }
                    }
                }
                else
                {
                    if (typeof(INotifyPropertyChanged).IsAssignableFrom(prop.PropertyType))
                    {
                        var value =
                            (INotifyPropertyChanged)notifyObject.GetType().GetProperty(prop.Name)?.GetValue(notifyObject);
                        if (value != null)
                        {
                            configuration.BindWithNotify(key + ":" + prop.Name, value);
                        }
                    }
                    else
                    {
                        var value = notifyObject.GetType().GetProperty(prop.Name)?.GetValue(notifyObject);
                        if (value != null)
                        {
                            // Written in the invariant culture, so 1.5 stays 1.5 in any locale.
                            // Null properties are skipped, leaving the stored value unchanged.
                            ConfigurationDictionary[notifyObject][ObjectKeyList[notifyObject] + ":" + prop.Name] = Convert.ToString(value, CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
        }

        public static void SetValue<T>(this IConfiguration configuration, string key, T newValue)
        {
            // newValue must not be null, because its runtime type is read first. Each assignment
            // goes through a configuration section to the providers.
            if (newValue.GetType().IsArray)
            {
                int i = 0;
                foreach (var arrayObj in newValue as System.Collections.IEnumerable)
                {
                    configuration.GetSection(key + ":" + i.ToString()).Value = Convert.ToString(arrayObj, CultureInfo.InvariantCulture);
                    i++;
                }
            }
            else
            {
                configuration.GetSection(key).Value = ConvertValue(typeof(T), newValue);
            }
        }

        public static void SetValues(this IConfiguration configuration, IReadOnlyDictionary<string, string> values)
        {
            foreach (var keyValuePair in values)
            {
                SetValue(configuration, keyValuePair.Key, keyValuePair.Value);
            }
        }

        /// <summary>
        /// Throws the wrapped converter failure. When no converter can produce a string, the result
        /// is null, which clears the key.
        /// </summary>
        private static string ConvertValue(Type type, object value)
        {
            Exception error;
            string str;
            TryConvertValue(type, value, out str, out error);
            if (error != null)
            {
                throw error;
            }
            return str;
        }

        /// <summary>
        /// The handler is detached while it runs, so a PropertyChanged raised again by the same
        /// sender meanwhile is not handled. e.PropertyName must name a public property of the
        /// sender, or the GetProperty lookup fails.
        /// </summary>
        private static void OnObjectNotify(object sender, PropertyChangedEventArgs e)
        {
            ((INotifyPropertyChanged) sender).PropertyChanged -= OnObjectNotify;

            if (typeof(INotifyPropertyChanged).IsAssignableFrom(sender.GetType().GetProperty(e.PropertyName).PropertyType))
            {
                var value =
                    (INotifyPropertyChanged)sender.GetType().GetProperty(e.PropertyName)?.GetValue(sender);
                // Only a child that is not yet registered is bound, because BindWithNotify throws
                // on a repeat.
                if ((value != null)&&(!ConfigurationDictionary.ContainsKey(value)))
                {
                    ConfigurationDictionary[sender].BindWithNotify(ObjectKeyList[sender] + ":" + e.PropertyName, value);
                }
            }
            else
            {
                // A null property value is written as null.
                var newValue = sender.GetType().GetProperty(e.PropertyName)?.GetValue(sender);
                // For example, a sender bound at Probe that changes Name to Oven sets Probe:Name =
                // Oven.
                ConfigurationDictionary[sender][ObjectKeyList[sender] + ":" + e.PropertyName] =
                    newValue == null ? null : Convert.ToString(newValue, CultureInfo.InvariantCulture);
            }
			((INotifyPropertyChanged) sender).PropertyChanged += OnObjectNotify;
        }

        /// <summary>
        /// Object values use ToString. Nullable values convert as their underlying type, with null
        /// becoming an empty string. Other types use their converter in the invariant culture.
        /// Returns true even when the conversion fails; error then carries the exception, so
        /// callers must check it.
        /// </summary>
        private static bool TryConvertValue(Type type, object value, out string result, out Exception error)
        {
            error = null;
            result = null;
            if (type == typeof(object))
            {
                result = value.ToString();
                return true;
            }
            if (type.GetTypeInfo().IsGenericType && (type.GetGenericTypeDefinition() == typeof(System.Nullable<>)))
            {
                if (value == null)
                {
                    result = string.Empty;
                    return true;
                }

                return TryConvertValue(System.Nullable.GetUnderlyingType(type), value, out result, out error);
            }

            var typeConverter = TypeDescriptor.GetConverter(type);
            if (typeConverter.CanConvertTo(typeof(string)))
            {
                try
                {
                    result = typeConverter.ConvertToInvariantString(value);
                }
                catch (System.Exception exception)
                {
                    error = new System.InvalidOperationException("Failed Binding", exception);
                }
                return true;
            }

            return false;
        }
    }
}
