using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;

namespace SimpleFramework.Manager
{
    /// <summary>
    /// The connection to the game server, at the address and port of the Lua config. A message goes as
    /// its protocol id, its length and its bytes, and the reply comes back the same way. Connecting is
    /// synchronous; as the framework's socket thread hands them to the game, a reply reaches its callback,
    /// and a failed send or reply posts "Msg_NetworkError", on the next frame.
    /// </summary>
    public class NetworkManager : UnityEngine.MonoBehaviour
    {
        const int TimeoutMilliseconds = 5000;

        static NetworkManager instance;
        TcpClient client;
        Queue<Action> events = new Queue<Action>();

        // The manager lives on an object of its own, made when it is first asked for.
        public static NetworkManager getInstance()
        {
            if (instance == null)
            {
                instance = new UnityEngine.GameObject("NetworkManager").GetComponent<NetworkManager>();
            }
            return instance;
        }

        // ret: 1 connected, -1 timed out, -2 failed.
        public void ConnectNetwork(Action<int> callback)
        {
            CloseNetwork();
            client = new TcpClient();
            client.ReceiveTimeout = TimeoutMilliseconds;
            int ret;
            try
            {
                string host = LuaManager.getConfigData("serverip").ToString();
                ret = client.ConnectAsync(host, Util.Int(LuaManager.getConfigData("serverport"))).Wait(TimeoutMilliseconds) ? 1 : -1;
            }
            catch (AggregateException)
            {
                ret = -2;
            }
            if (ret != 1)
            {
                CloseNetwork();
            }
            callback(ret);
        }

        public void SendMessage(int protoId, byte[] data, Action<int, byte[]> callback)
        {
            int replyId;
            byte[] reply;
            try
            {
                BinaryWriter writer = new BinaryWriter(client.GetStream());
                writer.Write(protoId);
                writer.Write(data.Length);
                writer.Write(data);
                BinaryReader reader = new BinaryReader(client.GetStream());
                replyId = reader.ReadInt32();
                reply = reader.ReadBytes(reader.ReadInt32());
            }
            catch (Exception e)
            {
                UnityEngine.MonoBehaviour.print("network error: " + e.Message);
                CloseNetwork();
                events.Enqueue(() => UNotificationCenter.sharedNotificationCenter().postNotification("Msg_NetworkError"));
                return;
            }
            events.Enqueue(() => callback(replyId, reply));
        }

        // Hands over what came since the last frame, and what those callbacks send in turn.
        void Update()
        {
            while (events.Count > 0)
            {
                events.Dequeue()();
            }
        }

        void OnDestroy()
        {
            CloseNetwork();
            instance = null;
        }

        public void CloseNetwork()
        {
            if (client != null)
            {
                client.Close();
                client = null;
            }
        }
    }
}
