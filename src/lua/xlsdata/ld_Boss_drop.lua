require "xlsdata/xlsdata"

-- A boss stage's chest.
LuaData_Boss_drop = XlsData({ "id", "drop_id" }, {
    { 150031, 5013 },
    { 150032, 5014 },
    { 150033, 5015 },
})
