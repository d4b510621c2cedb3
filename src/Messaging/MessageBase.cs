namespace WPFLauncher.Messaging
{
    /// <summary>
    /// A worker message represents an entity that encompasses a message identifier, and a sender and
    /// target that are both object references. Typically, objects sending and receiving messages of this type share an agreed upon message name.
    /// </summary>
    public class MessageBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MessageBase"/> class.
        /// </summary>
        /// <param name="msg">The message.</param>
        /// <param name="data">The data.</param>
        public MessageBase(string msg, object data = null)
        {
            // Every constructor chains down to this one, so Message and Data are always assigned.
            // Data defaults to null.
            Message = msg;
            Data = data;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="MessageBase"/> class.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="msg">The message.</param>
        /// <param name="data">The data.</param>
        public MessageBase(object sender, string msg, object data = null) :
            this(msg, data)
        {
            // Sender and Target stay null unless a longer overload supplies them. The setters are
            // protected, so after construction only a subclass can change any of the four values.
            Sender = sender;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="MessageBase"/> class.
        /// </summary>
        /// <param name="sender">The sender. Used to indicate the context of the message.</param>
        /// <param name="target">The message target.</param>
        /// <param name="msg">The message.</param>
        /// <param name="data">The data.</param>
        public MessageBase(object sender, object target, string msg, object data = null) :
            this(sender, msg, data)
        {
            // Target is set last, after the chain has filled Sender, Message and Data.
            Target = target;
        }
        /// <summary>
        /// Gets the sender. Used to indicate the context of the message.
        /// </summary>
        /// <value>The sender.</value>
        public object Sender { get; protected set; }

        /// <summary>
        /// Gets the target.
        /// </summary>
        /// <value>The target.</value>
        public object Target { get; protected set; }

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; protected set; }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>The data.</value>
        public object Data { get; protected set; }
    }
}
