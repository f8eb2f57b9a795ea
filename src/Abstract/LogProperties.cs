/*
 * Ordered name/value pairs that messages fill in BuildProperties and that ToStringParameters
 * prints in insertion order.
 */
using System.Collections.Generic;

namespace LibLog.Abstract {
    public class LogProperty {
        public string Property { get; set; }
        public object Value { get; set; }
    }

    public class LogProperties : IEnumerable<LogProperty> {
        List<LogProperty> Properties { get; set; }

        /// <summary>
        /// The indexer is write-only and appends rather than replaces, so setting the same name
        /// twice yields two entries.
        /// </summary>
        public object this[string pProperty] {
            set {
                object objValue;
                // A null value is stored as the string NULL, so the printed list always shows
                // something for each name.
                if (value == null) {
                    objValue = "NULL";
                }
                else {
                    objValue = value;
                }
                var property = new LogProperty() { Property = pProperty, Value = objValue };
                Properties.Add(property);
            }
        }

        public bool IsEmpty {
            get {
                return Properties.Count == 0;
            }
        }

        public LogProperties() {
            Properties = new List<LogProperty>();
        }

        public IEnumerator<LogProperty> GetEnumerator() {
            return Properties.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }
}
