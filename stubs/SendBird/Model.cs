// Stand-in for the SendBird chat models (SendBird.Model): channels, senders and messages as the chat client hands them out.

namespace SendBird.Model
{
    public class Channel
    {
        public string url { get; private set; }
        public string name { get; private set; }

        public Channel(string url, string name)
        {
            this.url = url;
            this.name = name;
        }
    }

    public class Sender
    {
        public string id { get; private set; }
        public string name { get; private set; }

        public Sender(string id, string name)
        {
            this.id = id;
            this.name = name;
        }
    }

    public abstract class MessageModel
    {
        public string channelUrl { get; private set; }
        public string message { get; private set; }

        protected MessageModel(string channelUrl, string message)
        {
            this.channelUrl = channelUrl;
            this.message = message;
        }
    }

    public class Message : MessageModel
    {
        public Sender sender { get; private set; }

        public Message(string channelUrl, Sender sender, string message) : base(channelUrl, message)
        {
            this.sender = sender;
        }

        public string GetSenderId()
        {
            return sender == null ? string.Empty : sender.id;
        }
    }

    public class BroadcastMessage : MessageModel
    {
        public BroadcastMessage(string channelUrl, string message) : base(channelUrl, message) { }
    }

    public class SystemMessage : MessageModel
    {
        public SystemMessage(string channelUrl, string message) : base(channelUrl, message) { }
    }
}
