require "xlsdata/xlsdata"

-- Type: 1 bought with diamonds, 2 with coins; mom: the price.
LuaData_supple = XlsData({ "id", "Type", "mom", "itemid", "num", "name", "explain" }, {
    { 1, 2, 500, 70001, 1, "护盾", "开局获得一次护盾" },
    { 2, 2, 800, 70002, 1, "磁铁", "开局自动吸取金币" },
    { 3, 1, 20, 70030, 1, "金币加成卡", "结算金币增加10%" },
    { 4, 1, 30, 70031, 1, "积分加成卡", "结算积分增加10%" },
})
