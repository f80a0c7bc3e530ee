require "xlsdata/xlsdata"

LuaData_monster = XlsData({ "id", "name", "image" }, {
    { 30001, "石头怪", 1 },
    { 30002, "火焰魔", 2 },
    { 30003, "冰霜巨人", 3 },
    { 30004, "雷霆兽", 4 },
})
