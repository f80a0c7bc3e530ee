require "localdata/localdata"
require "xlsdata/ld_stardrop"

-- One entry a star-reward group, two a map row; m_reward1-3: 0 claimable, 1 claimed, 2 in progress.
LocalData("LocalStarRewardData", function()
    local rewards = {}
    for i = 1, select("#", LuaData_stardrop.getIds()) do
        rewards[i] = { m_CurStars = 0, m_MaxStars = 15, m_reward1 = 2, m_reward2 = 2, m_reward3 = 2 }
    end
    return { m_StarRewards = rewards }
end)

function LocalStarRewardData.setValueByIndex(i, key, v)
    LocalStarRewardData.m_StarRewards[i][key] = v
    LocalStarRewardData.Save()
end
