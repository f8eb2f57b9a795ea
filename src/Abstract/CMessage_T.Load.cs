/*
 * Loader of message defaults: on first use for a T, maps each concrete subclass of CMessage<T> in
 * the loaded assemblies to the value of its Message attribute, or to null where it has none.
 */
using System;
using System.Reflection;

namespace LibLog.Abstract {
    public partial class CMessage<T> {
        /// <summary>
        /// A subclass whose assembly was loaded after the first scan is read on its first
        /// construction, so the application's own messages get their value too.
        /// </summary>
        private void LoadMessages() {
            lock (MessagesLock) {
                if (!MessagesLoaded) {
                    foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies()) {
                        Type[] types;
                        try {
                            types = assembly.GetTypes();
                        }
                        catch (Exception) {
                            // An assembly whose types cannot be listed is skipped.
                            continue;
                        }
                        foreach (var type in types) {
                            if (!type.IsAbstract && type.IsSubclassOf(typeof(CMessage<T>))) {
                                Messages[type] = ReadMessage(type);
                            }
                        }
                    }
                    MessagesLoaded = true;
                }

                var own = GetType();
                if (!Messages.ContainsKey(own)) {
                    Messages[own] = ReadMessage(own);
                }
            }
        }

        private static T? ReadMessage(Type pType) {
            var attribute = pType.GetCustomAttribute<MessageAttribute>();
            return attribute == null ? null : attribute.Value as T?;
        }
    }
}
