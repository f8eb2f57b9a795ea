/*
 * Lookup built once per T and E by reflection, mapping every member of enum T to true when it
 * lacks attribute E and to false when it carries it. CMessage<T> reads it to decide tracing and
 * statistics.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace LibLog.Abstract.Datas {
    public class EnumDecoration<T, E>
        where E : System.Attribute {
        public static Dictionary<T, bool> States { get; private set; }

        static EnumDecoration() {
            States = new Dictionary<T, bool>();
            Type type = typeof(T);
            FieldInfo[] fields = type.GetFields();
            foreach (FieldInfo field in fields) {
                // GetFields also returns an enum's instance value__ field, which has the
                // underlying type and is therefore skipped by this check.
                if (field.FieldType == type) {
                    E attribute = field.GetCustomAttribute<E>();
                    // Members are parsed by name, so aliases that share one value map to a single
                    // key and the last declared alias decides the flag.
                    T value = (T)Enum.Parse(type, field.Name);
                    if (attribute == null) {
                        States[value] = true;
                    }
                    else {
                        States[value] = false;
                    }
                }
            }
        }
    }

    public class LogVisibility<T> : EnumDecoration<T, LogIgnoreAttribute> {
    }

    public class StatVisibility<T> : EnumDecoration<T, StatIgnoreAttribute> {
    }

    public class LogIgnoreAttribute : Attribute {
    }

    public class StatIgnoreAttribute : Attribute {
    }
}
