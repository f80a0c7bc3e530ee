require "xlsdata/xlsdata"

-- The real-money products: pay id and price in yuan.
LuaData_recharge = XlsData({ "id", "price" }, {
    { 101, 30 },
    { 102, 10 },
})
