/*
 * Base for every logged message: each instance gets a random GUID identifier and a four-character
 * upper-case short form, and can be linked to another message so that its hash and trace flag
 * follow that link. ToString joins the message text, the short hash taken from the end of the link
 * chain, and the parameter list that subclasses fill through BuildProperties.
 */
using System;

using LibLog.Logs.Append.Datas;

namespace LibLog.Abstract {
    public abstract class CMessage {
        internal string Identifier { get; set; }
        internal string SmallIdentifier { get; set; }
        public long Tick { get; internal set; }
        public DateTime Timestamp { get; internal set; }

        /// <summary>
        /// A linked message is never traced on its own; CMessage&lt;T&gt; keeps this rule by
        /// combining its own flag with this one.
        /// </summary>
        internal virtual bool Trace => LinkedMessage == null;
        internal abstract bool Statistic { get; }

        public CMessage LinkedMessage { get; set; }

        public CMessage() {
            Identifier = Guid.NewGuid().ToString();
            // The default GUID text starts with hex digits, so a GUID beginning 3f2a gives the
            // short identifier 3F2A.
            SmallIdentifier = Identifier.Substring(0, CLogFormatter.ID_HEX_LENGTH).ToUpper();
        }

        /// <summary>
        /// The base returns null; CMessage&lt;T&gt; casts itself instead, so a caller gets null
        /// when MESSAGE is not this message's type.
        /// </summary>
        public virtual CMessage<MESSAGE> Get<MESSAGE>()
            where MESSAGE : struct, Enum {
            return null;
        }

        public abstract object GetMessage();

        public override string ToString() {
            return string.Format("{0} @{1};{2}"
                , ToStringMessage()
                , ToStringHash()
                , ToStringParameters()
                );
        }

        public string ToStringMessage() {
            var message = GetMessage();
            if (message == null) {
                return "NULL";
            }
            return message.ToString();
        }

        public string ToStringHash() {
            if (LinkedMessage == null) {
                return SmallIdentifier;
            }
            // Recurses through LinkedMessage, so in a chain A linked to B linked to C every
            // message reports C's short identifier.
            return LinkedMessage.ToStringHash();
        }

        /// <summary>
        /// Stringify the parameters of the message (only the ones available in LogProperties);
        /// Expected : "[<property name>]=<property value>;[<property name>]=<property value>;..."
        /// </summary>
        public string ToStringParameters() {
            var properties = new LogProperties();

            BuildProperties(properties);

            //If there's no parameters, return empty string
            if (properties.IsEmpty) {
                return string.Empty;
            }

            var builder = new System.Text.StringBuilder();
            //Else return param1=value1;param2=value2...
            foreach (LogProperty property in properties) {
                builder.AppendFormat("[{0}]={1};", property.Property, property.Value);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Hook for subclasses to add properties; the base adds none, so ToStringParameters returns
        /// an empty string.
        /// </summary>
        protected virtual void BuildProperties(LogProperties pProperties) {
        }
    }
}
