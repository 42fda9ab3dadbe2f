// Stand-in for MvvmLight's GalaSoft.MvvmLight.Messaging.Messenger.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalaSoft.MvvmLight.Messaging
{
    /// <summary>
    /// Delivers each message sent to the recipients registered for its type, in the order they registered.
    /// </summary>
    public class Messenger
    {
        private static readonly Messenger defaultMessenger = new Messenger();

        private readonly Dictionary<Type, List<Delegate>> actions = new Dictionary<Type, List<Delegate>>();

        public static Messenger Default
        {
            get { return defaultMessenger; }
        }

        /// <summary>
        /// The recipient is ignored in this stub; MvvmLight keeps the action weakly with its
        /// recipient, for unregistering.
        /// </summary>
        public void Register<TMessage>(object recipient, Action<TMessage> action)
        {
            List<Delegate> registered;
            if (!actions.TryGetValue(typeof(TMessage), out registered))
                actions[typeof(TMessage)] = registered = new List<Delegate>();
            registered.Add(action);
        }

        public void Send<TMessage>(TMessage message)
        {
            List<Delegate> registered;
            if (!actions.TryGetValue(typeof(TMessage), out registered))
                return;
            foreach (Action<TMessage> action in registered.ToList())
                action(message);
        }
    }
}
