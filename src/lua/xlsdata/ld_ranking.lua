require "xlsdata/xlsdata"

-- The weekly reward: ascending rank bounds and their drops.
LuaData_ranking = XlsData({ "id", "drop" }, {
    { 10, 5001 },
    { 100, 5002 },
    { 500, 5003 },
    { 2000, 5004 },
})
