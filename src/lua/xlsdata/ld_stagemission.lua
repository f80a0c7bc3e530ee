require "xlsdata/xlsdata"

LuaData_stagemission = XlsData({ "id", "name", "reward" }, {
    { 1, "通关", 5017 },
    { 2, "收集500金币", 5018 },
    { 3, "无伤通关", 5019 },
})
