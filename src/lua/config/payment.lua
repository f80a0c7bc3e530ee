require "xlsdata/ld_recharge"

Payment = {}

-- The row of ld_recharge that sells payId.
function Payment.getPayIndex(payId)
    for i, id in ipairs({ LuaData_recharge.getIds() }) do
        if id == payId then return i end
    end
end
