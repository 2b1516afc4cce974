// Stand-in for the Firebase Cloud Messaging plug-in (Firebase.Messaging): the push service is not
// rebuilt here. The host delivers a token or a message, as the service would.
using System;
using UnityEngine;

namespace Firebase.Messaging
{
    public class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; }

        public TokenReceivedEventArgs(string token) { Token = token; }
    }

    public class FirebaseNotification
    {
        public string Title { get; set; }
        public string Body { get; set; }
    }

    public class FirebaseMessage
    {
        public FirebaseNotification Notification { get; set; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; }

        public MessageReceivedEventArgs(FirebaseMessage message) { Message = message; }
    }

    public static class FirebaseMessaging
    {
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public static void Subscribe(string topic) => Debug.Log("FirebaseMessaging: subscribed to " + topic);

        /// <summary>Host: the service hands out a registration token.</summary>
        public static void DeliverToken(string token) => TokenReceived?.Invoke(null, new TokenReceivedEventArgs(token));

        /// <summary>Host: the service delivers a message with this notification.</summary>
        public static void DeliverMessage(string title, string body) =>
            MessageReceived?.Invoke(null, new MessageReceivedEventArgs(new FirebaseMessage { Notification = new FirebaseNotification { Title = title, Body = body } }));
    }
}
