require "xlsdata/xlsdata"

-- 4: the free boss challenges a day.
LuaData_const = XlsData({ "id", "value" }, {
    { 4, 3 },
})
