/*
 * Declares a message bus contract for message types derived from MessageBase. A recipient
 * registers an action for a type, optionally narrowed by a token or widened to messages of derived
 * types. A sender sends by message type alone, with a second target type argument, or with a
 * token. Unregister drops registrations by recipient, message type, token or action.
 */
using System;
using WPFLauncher.Common;

namespace WPFLauncher.Messaging
{
    public interface IMessenger
    {
        void Register<TMessage>(object recipient, Action<TMessage> action) where TMessage : MessageBase;
        void Register<TMessage>(object recipient, object token, Action<TMessage> action) where TMessage : MessageBase;
        void Register<TMessage>(object recipient, object token, bool receiveDerivedMessagesToo, Action<TMessage> action) where TMessage : MessageBase;
        void Register<TMessage>(object recipient, bool receiveDerivedMessagesToo, Action<TMessage> action) where TMessage : MessageBase;
        void Send<TMessage>(TMessage message) where TMessage : MessageBase;
        /// <summary>
        /// TTarget is a type argument only; the message is the sole value passed.
        /// </summary>
        void Send<TMessage, TTarget>(TMessage message) where TMessage : MessageBase;
        void Send<TMessage>(TMessage message, object token) where TMessage : MessageBase;
        /// <summary>
        /// This is the only removal that takes no message type, just the recipient.
        /// </summary>
        void Unregister(object recipient);
        void Unregister<TMessage>(object recipient) where TMessage : MessageBase;
        void Unregister<TMessage>(object recipient, object token) where TMessage : MessageBase;
        void Unregister<TMessage>(object recipient, Action<TMessage> action) where TMessage : MessageBase;
        void Unregister<TMessage>(object recipient, object token, Action<TMessage> action) where TMessage : MessageBase;
    }
}
