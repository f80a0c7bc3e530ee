-- The messages to the game server: each one's id and the fields it sends, in order. The replies are
-- JSON objects, each with res = { succeed, extra }.
Protocol = {
    Register = { id = 101, send = { "name" } },
    RankList = { id = 102, send = { "userid", "score" } },
    ChangeName = { id = 103, send = { "userid", "name" } },
    ServerTime = { id = 104, send = {} },
    BillResult = { id = 105, send = { "billid", "channelid" } },
}
