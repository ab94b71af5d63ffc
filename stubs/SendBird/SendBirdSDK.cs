// Stand-in for the SendBird chat service (SendBird). With GAME_CHAT_DIR set, a channel is the file <channel>.txt in that
// folder, shared by every game process (one message a JSON line); a game reads the lines added since it joined on each
// frame and hands them, its own included, to the joined channel's handler. Unset: one in-process server; a message sent
// is delivered back to the joined channel's handler at once.
using System;
using System.IO;
using System.Text;
using SendBird.Model;
using SimpleJSON_Ex;
using UnityEngine;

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
        static string file;         // the joined channel's shared file (GAME_CHAT_DIR set), else null
        static long read;           // bytes of it already delivered
        static SendBirdClient client;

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
            // Here a channel's name is just its url, where SendBird gives each channel the name
            // stored with it on its servers.
            channel = new Channel(joinUrl, joinUrl);
            isConnected = true;
            string dir = Environment.GetEnvironmentVariable("GAME_CHAT_DIR");
            file = string.IsNullOrEmpty(dir) ? null : Path.Combine(dir, joinUrl + ".txt");
            if (file != null)
            {
                Directory.CreateDirectory(dir);
                // Reading starts at the file's current end, so messages written before this
                // Connect are never delivered to this game.
                read = File.Exists(file) ? new FileInfo(file).Length : 0;
                if (client == null)
                    client = new GameObject("SendBird").AddComponent<SendBirdClient>();
            }
            if (handler != null)
            {
                handler.Connected(channel);
                handler.AllData(channel);
            }
        }

        /// <summary>
        /// file and read stay set; a later Connect moves read to the file's end again, so lines
        /// written while disconnected are skipped.
        /// </summary>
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
            // In file mode only the delivery is reported here; the message itself reaches Received
            // on a later frame through Poll, as other games' messages do.
            if (file != null)
            {
                JSONNode q = new JSONClass();
                q["id"] = userId;
                q["name"] = userName;
                q["message"] = message;
                byte[] line = Encoding.UTF8.GetBytes(q.ToString() + "\n");
                using (var s = new FileStream(file, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                    s.Write(line, 0, line.Length);
                if (handler != null)
                    handler.Delivery(true, message);
                return;
            }
            Message m = new Message(channel.url, new Sender(userId, userName), message);
            if (handler != null)
            {
                handler.Delivery(true, message);
                handler.Received(m);
            }
        }

        // Hands the lines other games (and this one) added to the shared channel file since the last read to the handler.
        internal static void Poll()
        {
            if (!isConnected || file == null || handler == null)
                return;
            var f = new FileInfo(file);
            if (!f.Exists || f.Length <= read)
                return;
            byte[] bytes;
            using (var s = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                s.Seek(read, SeekOrigin.Begin);
                bytes = new byte[s.Length - read];
                s.ReadExactly(bytes);
            }
            int end = Array.LastIndexOf(bytes, (byte)'\n') + 1;      // a line still being written waits
            // read moves past all complete lines before any is handed out, so if a handler
            // disconnects midway the rest are skipped and never read again.
            read += end;
            foreach (string line in Encoding.UTF8.GetString(bytes, 0, end).Split('\n'))
            {
                if (line.Length == 0 || !isConnected)
                    continue;
                JSONNode q = JSONNode.Parse(line);
                handler.Received(new Message(channel.url, new Sender(q["id"].Value, q["name"].Value), q["message"].Value));
            }
        }
    }

    // The client's dispatcher object: reads the shared channel on the game's frames.
    public class SendBirdClient : MonoBehaviour
    {
        void Update() { SendBirdSDK.Poll(); }
    }
}
