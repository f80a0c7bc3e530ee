require "xlsdata/xlsdata"

-- type: 1 monsters beaten, 2 bosses beaten; value: the target; nextid: the next in the chain, -1 at its end.
LuaData_achievement = XlsData({ "id", "name", "type", "value", "reward", "nextid" }, {
    { 1001, "击败10个怪物", 1, 10, 5017, 1002 },
    { 1002, "击败50个怪物", 1, 50, 5018, -1 },
    { 2001, "击败1个BOSS", 2, 1, 5019, 2002 },
    { 2002, "击败5个BOSS", 2, 5, 5019, -1 },
})
