/*
 * Attribute holding an arbitrary object value for the member it decorates.
 */
using System;

namespace LibLog.Abstract {
    public class MessageAttribute : System.Attribute {
        public Object Value { get; set; }

        public MessageAttribute(Object pValue) {
            Value = pValue;
        }
    }
}
