require "xlsdata/xlsdata"

-- A star-reward group: the drops at 5, 10 and 15 stars.
LuaData_stardrop = XlsData({ "id", "five", "ten", "fifteen" }, {
    { 1, 5021, 5018, 5019 },
    { 2, 5021, 5018, 5019 },
    { 3, 5021, 5018, 5019 },
    { 4, 5021, 5018, 5019 },
})
