/*
 * Logs an error as "prefix: message" and hands onError, with a ServerError built from that
 * message, to EventSender.
 */
using System;
using CasinoCardGame.Data.Errors;
using UnityEngine;
using UnityLibrary.Additions;

namespace CasinoCardGame.Logic.Server {
    public static class ServerUtils {
        public static void SendError(string debugPrefix, string message, Action<ServerError> onError) {
            Debug.LogError(string.Format("{0}: {1}", debugPrefix, message));
            EventSender.SendEvent<ServerError>(onError, new ServerError(message));
        }
    }
}
