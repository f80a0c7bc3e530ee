require "localdata/localdata"

LocalData("LocalPlayerInfo", function()
    return {
        m_userId = 0, m_name = "新玩家", m_Coin = 1000, m_Diamond = 50, m_Power = 5, m_MaxScore = 0,
        m_ChallengeBossCount = 0, m_ChallengeCountReset = 0, m_resetDay = "",
        m_changenameState = 0, m_rankrewardState = 0, m_rankrewardTime = "",
        m_signId = 0, m_signTime = "", m_chaorenzhandui = 0, m_shouchonglibao = 0,
        m_firstPassStage3 = 0, m_autoShowLibao = 0, m_CurRoleId = 10001,
    }
end)

-- The free boss challenges are granted again on a new day.
if LocalPlayerInfo.m_resetDay ~= os.date("%Y-%m-%d") then
    LocalPlayerInfo.m_resetDay = os.date("%Y-%m-%d")
    LocalPlayerInfo.m_ChallengeCountReset = 0
end

LocalPlayerInfo.ChangeCoin = LocalDataField(LocalPlayerInfo, "m_Coin", true)
LocalPlayerInfo.ChangeDiamond = LocalDataField(LocalPlayerInfo, "m_Diamond", true)
LocalPlayerInfo.ChangePower = LocalDataField(LocalPlayerInfo, "m_Power", true)
LocalPlayerInfo.ChangeChallengeCount = LocalDataField(LocalPlayerInfo, "m_ChallengeBossCount", true)
LocalPlayerInfo.ResetChallengeCount = LocalDataField(LocalPlayerInfo, "m_ChallengeBossCount")
LocalPlayerInfo.SetMaxScore = LocalDataField(LocalPlayerInfo, "m_MaxScore")
