// Stand-in for the game's server, which is not part of this project: a TCP server on 127.0.0.1 that
// keeps its players (a few from players.json to begin with) and their best scores, and answers from
// them. A message is its protocol id, its length and a JSON object; the ids and fields are those of
// src/lua/config/protocol.lua. Start it with `dotnet run --project stubs/GameServer [port]` (default
// 9527, the port of src/lua/config/gameconfig.lua); tests start it in-process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

public class GameServer
{
    class Player { public int id; public string name; public int score; }

    const int TopRows = 10;
    readonly TcpListener listener;
    readonly List<Player> players = new List<Player>();
    readonly HashSet<string> paidBills = new HashSet<string>();
    public readonly List<string> Received = new List<string>();

    public GameServer(int port)
    {
        string seed = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "players.json"));
        foreach (JsonNode p in JsonNode.Parse(seed).AsArray())
            players.Add(new Player { id = 1000 + players.Count, name = (string)p["name"], score = (int)p["score"] });
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(accept) { IsBackground = true }.Start();
    }

    public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

    public void Stop() => listener.Stop();

    // For tests only: the payment of this bill has arrived.
    public void MarkBillPaid(string billId) { lock (players) paidBills.Add(billId); }

    public static void Main(string[] args)
    {
        var server = new GameServer(args.Length > 0 ? int.Parse(args[0]) : 9527);
        Console.WriteLine("game server stand-in listening on 127.0.0.1:" + server.Port);
        Thread.Sleep(Timeout.Infinite);
    }

    void accept()
    {
        try
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => serve(client)) { IsBackground = true }.Start();
            }
        }
        catch (Exception) { }  // stopped
    }

    void serve(TcpClient client)
    {
        using (client)
        {
            try
            {
                var reader = new BinaryReader(client.GetStream());
                var writer = new BinaryWriter(client.GetStream());
                while (true)
                {
                    int id = reader.ReadInt32();
                    var request = JsonNode.Parse(reader.ReadBytes(reader.ReadInt32())).AsObject();
                    JsonObject reply;
                    lock (players)
                    {
                        Received.Add(id + " " + request.ToJsonString());
                        Console.WriteLine("received " + Received[Received.Count - 1]);
                        reply = answer(id, request);
                    }
                    byte[] data = JsonSerializer.SerializeToUtf8Bytes(reply);
                    writer.Write(id);
                    writer.Write(data.Length);
                    writer.Write(data);
                }
            }
            catch (IOException) { }  // the client closed the connection
        }
    }

    JsonObject answer(int id, JsonObject request)
    {
        Player player = request["userid"] == null ? null : players.FirstOrDefault(p => p.id == (int)request["userid"]);
        switch (id)
        {
            case 101: // Register(name)
                player = new Player { id = 1000 + players.Count, name = (string)request["name"] };
                players.Add(player);
                return result(true, 0, new JsonObject { ["userid"] = player.id });
            case 102: // RankList(userid, score)
                if (player == null) return result(false, 0);
                player.score = Math.Max(player.score, (int)request["score"]);
                List<Player> ranked = players.OrderByDescending(p => p.score).ThenBy(p => p.id).ToList();
                var rows = new JsonArray();
                for (int i = 0; i < ranked.Count; i++)
                    if (i < TopRows || ranked[i] == player)
                        rows.Add(new JsonObject { ["rank"] = i + 1, ["name"] = ranked[i].name, ["value"] = ranked[i].score });
                return result(true, 0, new JsonObject { ["myrank"] = ranked.IndexOf(player) + 1, ["rank"] = rows });
            case 103: // ChangeName(userid, name): extra 0 no such player, 1 name too long, 2 same name
                string name = (string)request["name"];
                if (player == null) return result(false, 0);
                if (name.Length > 8) return result(false, 1);
                if (name == player.name) return result(false, 2);
                player.name = name;
                return result(true, 0);
            case 104: // ServerTime()
                return result(true, 0, new JsonObject { ["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() });
            case 105: // BillResult(billid, channelid)
                return result(paidBills.Contains((string)request["billid"]), 0);
            default:
                return result(false, 0);
        }
    }

    static JsonObject result(bool succeed, int extra, JsonObject reply = null)
    {
        reply = reply ?? new JsonObject();
        reply["res"] = new JsonObject { ["succeed"] = succeed, ["extra"] = extra };
        return reply;
    }
}
