/*
 * Typed message whose value T decides, through attributes on the matching enum member, whether it
 * is traced and counted in statistics. Its constructor runs LoadMessages and then looks up a
 * default value for the concrete runtime type in a static dictionary shared by all instances with
 * the same T.
 */
using System;
using System.Collections.Generic;

using LibLog.Abstract.Datas;

namespace LibLog.Abstract {
    public partial class CMessage<T> : CMessage
        where T : struct {
        public T Message { get; set; }

        /// <summary>
        /// Indexing States throws KeyNotFoundException when Message is not a declared member of T,
        /// for example an integer cast to the enum.
        /// </summary>
        internal override bool Trace => base.Trace
            && EnumDecoration<T, LogIgnoreAttribute>.States[Message];

        internal override bool Statistic => EnumDecoration<T, StatIgnoreAttribute>.States[Message];

        /// <summary>
        /// Static members of a generic class are separate for each closed T, so there is one
        /// dictionary and one lock per T.
        /// </summary>
        private static Dictionary<Type, T?> Messages { get; set; }
        private static bool MessagesLoaded { get; set; }
        private static object MessagesLock { get; set; }

        static CMessage() {
            Messages = new Dictionary<Type, T?>();
            MessagesLock = new object();
        }

        public CMessage() {
            LoadMessages();

            var type = this.GetType();
            T? message;
            // Without an entry, or with a null entry, Message keeps default(T).
            if (Messages.TryGetValue(type, out message) 
                && message.HasValue) {
                Message = message.Value;
            }
        }

        public override object GetMessage() {
            return Message;
        }

        public override CMessage<MESSAGE> Get<MESSAGE>() {
            return this as CMessage<MESSAGE>;
        }
    }
}
