// Stand-in for the BlackBerry Messenger (BBM) platform that Connection talks to (a device and
// sign-in service, not rebuilt here). It logs what it is asked to share, send or open, answers a
// registration as a device without the messenger does, and lets the host or a test deliver an
// incoming message.
using System;
using UnityEngine;

namespace BBM
{
    public static class Messenger
    {
        static Action<string> listener;

        public static void Init(Action<string> onMessage)
        {
            listener = onMessage;
            Debug.Log("[messenger] init");
        }
        public static void Register()
        {
            Debug.Log("[messenger] register");
            Deliver("YOU NEED BLACKBERRY MESSENGER ON THIS DEVICE TO LOG IN");
        }
        public static void Share(string text) => Debug.Log("[messenger] share: " + text);
        public static void Send(string bbmId, string token) => Debug.Log("[messenger] send help to " + bbmId + " with " + token);
        public static void OpenContactPicker() => Debug.Log("[messenger] open contact picker");

        /// <summary>An incoming message, as the platform would hand it to the game.</summary>
        public static void Deliver(string message)
        {
            Debug.Log("[messenger] message: " + message);
            listener?.Invoke(message);
        }
    }
}
