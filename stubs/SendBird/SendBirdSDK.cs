// Stand-in for the SendBird chat service (SendBird): one local chat server; a message sent is delivered back to the joined channel's handler.
using System;
using SendBird.Model;

namespace SendBird
{
    public class OnConnectEventArgs : EventArgs
    {
        public Channel Channel { get; private set; }
        public OnConnectEventArgs(Channel channel) { Channel = channel; }
    }

    public class OnErrorEventArgs : EventArgs
    {
        public Exception Exception { get; private set; }
        public OnErrorEventArgs(Exception exception) { Exception = exception; }
    }

    public class ChannelEventArgs : EventArgs { }

    public class MessageModelEventArgs : EventArgs
    {
        public MessageModel Message { get; private set; }
        public MessageModelEventArgs(MessageModel message) { Message = message; }
    }

    public class AllDataReceivedEventArgs : EventArgs
    {
        public Channel Channel { get; private set; }
        public AllDataReceivedEventArgs(Channel channel) { Channel = channel; }
    }

    public class MessageDeliveryEventArgs : EventArgs
    {
        public bool Sent { get; private set; }
        public string Message { get; private set; }
        public MessageDeliveryEventArgs(bool sent, string message) { Sent = sent; Message = message; }
    }

    public class SendBirdEventHandler
    {
        public event EventHandler<OnConnectEventArgs> OnConnect;
        public event EventHandler<OnErrorEventArgs> OnError;
        public event EventHandler<ChannelEventArgs> OnChannelLeft;
        public event EventHandler<MessageModelEventArgs> OnMessageReceived;
        public event EventHandler<MessageModelEventArgs> OnBroadcastMessageReceived;
        public event EventHandler<MessageModelEventArgs> OnSystemMessageReceived;
        public event EventHandler<AllDataReceivedEventArgs> OnAllDataReceived;
        public event EventHandler<MessageDeliveryEventArgs> OnMessageDelivery;

        internal void Connected(Channel c) { if (OnConnect != null) OnConnect(this, new OnConnectEventArgs(c)); }
        internal void Error(Exception e) { if (OnError != null) OnError(this, new OnErrorEventArgs(e)); }
        internal void AllData(Channel c) { if (OnAllDataReceived != null) OnAllDataReceived(this, new AllDataReceivedEventArgs(c)); }
        internal void Delivery(bool sent, string m) { if (OnMessageDelivery != null) OnMessageDelivery(this, new MessageDeliveryEventArgs(sent, m)); }

        internal void Received(MessageModel m)
        {
            EventHandler<MessageModelEventArgs> h = m is BroadcastMessage ? OnBroadcastMessageReceived
                : m is SystemMessage ? OnSystemMessageReceived : OnMessageReceived;
            if (h != null)
                h(this, new MessageModelEventArgs(m));
        }
    }

    public static class SendBirdSDK
    {
        public static string appId { get; private set; }
        public static string userId { get; private set; }
        public static string userName { get; private set; }
        public static bool isConnected { get; private set; }

        static string joinUrl;
        static Channel channel;
        static SendBirdEventHandler handler;

        public static void Init(string appId)
        {
            SendBirdSDK.appId = appId;
        }

        public static void Login(string userId, string userName)
        {
            SendBirdSDK.userId = userId;
            SendBirdSDK.userName = userName;
        }

        public static void Join(string channelUrl)
        {
            joinUrl = channelUrl;
        }

        public static void SetEventHandler(SendBirdEventHandler eventHandler)
        {
            handler = eventHandler;
        }

        public static void Connect()
        {
            string error = string.IsNullOrEmpty(appId) ? "SendBird is not initialized"
                : string.IsNullOrEmpty(userId) ? "Not logged in"
                : string.IsNullOrEmpty(joinUrl) ? "No channel joined" : null;
            if (error != null)
            {
                isConnected = false;
                if (handler != null)
                    handler.Error(new InvalidOperationException(error));
                return;
            }
            channel = new Channel(joinUrl, joinUrl);
            isConnected = true;
            if (handler != null)
            {
                handler.Connected(channel);
                handler.AllData(channel);
            }
        }

        public static void Disconnect()
        {
            isConnected = false;
            channel = null;
        }

        public static void SendMessage(string message)
        {
            if (!isConnected || channel == null)
            {
                if (handler != null)
                    handler.Delivery(false, message);
                return;
            }
            Message m = new Message(channel.url, new Sender(userId, userName), message);
            if (handler != null)
            {
                handler.Delivery(true, message);
                handler.Received(m);
            }
        }
    }
}
