require "localdata/localdata"

-- Bills of real-money purchases whose result is not known yet: { m_billId, m_dropId, m_time }.
LocalData("LocalBillInfo", function() return { m_bills = {} } end)

local keepSeconds = 7 * 24 * 3600

-- Drops the bills older than a week.
function LocalBillInfo.refreshBilllist(seconds)
    local bills = {}
    for _, bill in ipairs(LocalBillInfo.m_bills) do
        if seconds - bill.m_time <= keepSeconds then bills[#bills + 1] = bill end
    end
    LocalBillInfo.m_bills = bills
    LocalBillInfo.Save()
end

function LocalBillInfo.getBillCount()
    return #LocalBillInfo.m_bills
end

function LocalBillInfo.getBillInfo()
    local bill = LocalBillInfo.m_bills[1]
    return bill.m_dropId, bill.m_billId
end

function LocalBillInfo.removeBill(billId)
    for i, bill in ipairs(LocalBillInfo.m_bills) do
        if bill.m_billId == billId then table.remove(LocalBillInfo.m_bills, i) break end
    end
    LocalBillInfo.Save()
end
