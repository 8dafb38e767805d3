/*
 * Adapts SimpleJson to the ISerializer interface and sends every default call through one shared
 * strategy that customizes how enums, dates and time spans convert. When reading, string values
 * bound for those types are parsed here, with nullable targets unwrapped first, and anything
 * unmatched falls back to the base POCO strategy. When writing, the same types become strings or
 * seconds before the base strategy sees them. The overloads that take a strategy object cast it to
 * IJsonSerializerStrategy, so any other type throws InvalidCastException.
 */
using System;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Internal;
using PlayFab.Json;

namespace PlayFab.Json
{
    /// <summary>
    /// This is a wrapper for external library calls (Currently only calls to SimpleJson) so that if the external library
    /// changes this is the only file that needs updating.
    /// </summary>
    public class SimpleJsonInstance : ISerializer
    {
        /// <summary>
        /// One static instance is shared by every default-strategy call, so changing or replacing
        /// it changes all of them at once.
        /// </summary>
        public static SimpleJsonInstance.PlayFabSimpleJsonCuztomization ApiSerializerStrategy = new PlayFabSimpleJsonCuztomization();

        public class PlayFabSimpleJsonCuztomization : PocoJsonSerializerStrategy
        {
            public override object DeserializeObject(object value, Type type)
            {
                // Only string inputs get custom handling; numbers, objects and arrays go straight
                // to the base strategy.
                var str = value as string;
                if (str == null)
                    return base.DeserializeObject(value, type);

                // A Nullable<T> target such as DateTime? recurses with the underlying type, so a
                // date string still reaches the DateTime branch.
                var nullUnderlyingType = Nullable.GetUnderlyingType(type);
                if (nullUnderlyingType != null)
                    return DeserializeObject(value, nullUnderlyingType);   // Nullable Generics

                var typeInfo = WsaReflectionExtensions.GetTypeInfo(type);
                // Enum names are matched ignoring case, so "red" fills Red; an unknown name makes
                // Enum.Parse throw instead of falling back.
                if (typeInfo.IsEnum)
                    return Enum.Parse(type, (string)value, true);
                else if (type == typeof(DateTime))
                {
                    DateTime res;
                    // Each of the shared formats is tried, and if none fits, control drops through
                    // to the base strategy below.
                    var didConvert = DateTime.TryParseExact(str, PlayFabUtil._defaultDateTimeFormats, System.Globalization.CultureInfo.InvariantCulture, PlayFabUtil.DateTimeStyles, out res);
                    if(didConvert)
                        return res; // Regular DateTime
                }
                else if (type == typeof(DateTimeOffset))
                {
                    DateTimeOffset res;
                    var didConvert = DateTimeOffset.TryParseExact(str, PlayFabUtil._defaultDateTimeFormats, System.Globalization.CultureInfo.InvariantCulture, PlayFabUtil.DateTimeStyles, out res);
                    if (didConvert)
                        return res; // Regular DateTimeOffset
                }
                else if (type == typeof(TimeSpan))
                {
                    double res;
                    // Time spans travel as seconds, so "90.5" becomes 1 minute 30.5 seconds;
                    // AllowThousands also accepts "1,200".
                    if (double.TryParse(str, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out res))
                        return TimeSpan.FromSeconds(res);
                }

                return base.DeserializeObject(value, type);
            }

            protected override bool TrySerializeKnownTypes(object input, out object output)
            {
                // Enums are written by name, not by number, which matches the case-insensitive
                // name parse on the read side.
                if (WsaReflectionExtensions.GetTypeInfo(input.GetType()).IsEnum)
                {
                    output = input.ToString();
                    return true;
                }
                else if (input is DateTime)
                {
                    // Writing always uses format index 2, while reading accepts any format in the
                    // list, so written dates read back.
                    output = ((DateTime)input).ToString(PlayFabUtil._defaultDateTimeFormats[2], System.Globalization.CultureInfo.InvariantCulture);
                    return true;
                }
                else if (input is DateTimeOffset)
                {
                    output = ((DateTimeOffset)input).ToString(PlayFabUtil._defaultDateTimeFormats[2], System.Globalization.CultureInfo.InvariantCulture);
                    return true;
                }
                else if (input is TimeSpan)
                {
                    // This is the inverse of TimeSpan.FromSeconds above: 1.5 minutes is written as
                    // 90.
                    output = ((TimeSpan)input).TotalSeconds;
                    return true;
                }
                return base.TrySerializeKnownTypes(input, out output);
            }
        }

        public T DeserializeObject<T>(string json)
        {
            return PlayFabSimpleJson.DeserializeObject<T>(json, ApiSerializerStrategy);
        }

        public T DeserializeObject<T>(string json, object jsonSerializerStrategy)
        {
            return PlayFabSimpleJson.DeserializeObject<T>(json, (IJsonSerializerStrategy)jsonSerializerStrategy);
        }

        public object DeserializeObject(string json)
        {
            return PlayFabSimpleJson.DeserializeObject(json, typeof(object), ApiSerializerStrategy);
        }

        public string SerializeObject(object json)
        {
            return PlayFabSimpleJson.SerializeObject(json, ApiSerializerStrategy);
        }

        public string SerializeObject(object json, object jsonSerializerStrategy)
        {
            return PlayFabSimpleJson.SerializeObject(json, (IJsonSerializerStrategy)jsonSerializerStrategy);
        }
    }
}
