require "xlsdata/xlsdata"

-- type: 1 coins, 2 diamonds, 3 an item; value: the bonus percent of 70030 (coins) and 70031 (score).
LuaData_item = XlsData({ "id", "name", "type", "image", "value" }, {
    { 1, "金币", 1, 1, 0 },
    { 2, "钻石", 2, 2, 0 },
    { 70001, "护盾", 3, 70001, 0 },
    { 70002, "磁铁", 3, 70002, 0 },
    { 70030, "金币加成卡", 3, 70030, 10 },
    { 70031, "积分加成卡", 3, 70031, 10 },
    { 70034, "挑战券", 3, 70034, 0 },
})
