require "xlsdata/xlsdata"

-- A rank band by its upper rank: the coins and diamonds paid a place climbed in it.
LuaData_rankingup = XlsData({ "id", "rewardgold", "rewarddiamond" }, {
    { 10, 100, 2 },
    { 100, 50, 1 },
    { 500, 20, 0.5 },
    { 2000, 10, 0 },
    { 5000, 5, 0 },
})
