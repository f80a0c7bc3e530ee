require "xlsdata/xlsdata"

-- type: 1 score, 2 coins, 3 no bonus; value: the bonus as a fraction.
LuaData_skill = XlsData({ "id", "name", "type", "value" }, {
    { 1, "积分加成", 1, 0.1 },
    { 2, "金币加成", 2, 0.2 },
    { 3, "护盾", 3, 0 },
})
