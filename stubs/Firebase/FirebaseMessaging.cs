// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): no network, so no token or message ever arrives.
using System;
using System.Threading.Tasks;

namespace Firebase.Messaging
{
    public static class FirebaseMessaging
    {
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public static Task SubscribeAsync(string topic)
        {
            // Completes at once without subscribing; Firebase registers the topic with its server.
            return Task.CompletedTask;
        }
    }

    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; private set; }
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; private set; }
    }

    public sealed class FirebaseMessage
    {
        public string From { get; private set; }
    }
}
