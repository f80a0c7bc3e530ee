require "localdata/localdata"
require "xlsdata/ld_achievement"

-- ld_achievement's "type" column.
local types = { E_MonsterNum = 1, E_BossNum = 2 }

-- One entry a chain, on its current achievement: m_state 0 in progress, -1 reached, "1" claimed at the
-- chain's end.
LocalData("LocalAchievementData", function()
    local ids, next, achieves = { LuaData_achievement.getIds() }, {}, {}
    for _, id in ipairs(ids) do next[LuaData_achievement.getValueTable(id).nextid] = true end
    for _, id in ipairs(ids) do
        if not next[id] then achieves[#achieves + 1] = { m_id = id, m_value = 0, m_state = 0 } end
    end
    return { m_achieves = achieves }
end)

function LocalAchievementData.AchieveType(typeName)
    return types[typeName]
end

function LocalAchievementData.addValue(typeId, v)
    for _, a in ipairs(LocalAchievementData.m_achieves) do
        local row = LuaData_achievement.getValueTable(tonumber(a.m_id))
        if row.type == typeId then
            a.m_value = a.m_value + v
            if a.m_value >= row.value and tonumber(a.m_state) == 0 then a.m_state = -1 end
        end
    end
    LocalAchievementData.Save()
end
