require "localdata/localdata"

LocalData("LocalDailyTask", function()
    return {
        m_endlessScore = 0, m_endlessDistance = 0, m_endlessCount = 0, m_coin = 0, m_monsterNum = 0,
        m_bossNum = 0, m_noharmStageNum = 0, m_itemBuyCount = 0,
    }
end)

-- These keep the best value; the others count up.
local best = { m_endlessScore = true, m_endlessDistance = true }

function LocalDailyTask.setValue(key, v)
    if best[key] then
        LocalDailyTask[key] = math.max(LocalDailyTask[key], v)
    else
        LocalDailyTask[key] = LocalDailyTask[key] + v
    end
    LocalDailyTask.Save()
end
