require "xlsdata/xlsdata"

LuaData_sevenday = XlsData({ "id", "reward" }, {
    { 1, 5023 },
    { 2, 5024 },
    { 3, 5025 },
    { 4, 5026 },
    { 5, 5027 },
    { 6, 5028 },
    { 7, 5029 },
})
