require "xlsdata/xlsdata"

-- payid -1: bought with diamonds (valuetype 1) or coins (2); a single-hero package's id is its role's.
LuaData_package = XlsData({ "id", "name", "desc", "payid", "price", "valuetype", "reward" }, {
    { 3, "斗龙小队", "获得火龙、冰龙和100钻石", 102, 10, 0, 5032 },
    { 4, "斗龙全家桶", "获得雷龙、龙王和300钻石", 101, 30, 0, 5033 },
    { 10100, "合体龙礼包", "获得合体龙", -1, 200, 1, 5020 },
    { 10101, "暗影龙礼包", "获得暗影龙", -1, 5000, 2, 5022 },
})
