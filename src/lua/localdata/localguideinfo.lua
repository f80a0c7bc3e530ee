require "localdata/localdata"

-- The tutorial: its current step, and whether that step runs next.
LocalData("LocalGuideInfo", function() return { m_guideIndex = 0, m_guideDonext = 0 } end)

-- The steps the screens know.
local steps = { qiandao = 2, shoufeilibao = 5 }

function LocalGuideInfo.getGuideIndex()
    return LocalGuideInfo.m_guideIndex
end

function LocalGuideInfo.getGuideTable()
    return steps
end

LocalGuideInfo.setGuideIndex = LocalDataField(LocalGuideInfo, "m_guideIndex")
LocalGuideInfo.setGuideDonext = LocalDataField(LocalGuideInfo, "m_guideDonext")

-- Runs step i of the tutorial.
function LocalGuideInfo.GuideByIndex(i)
    LocalGuideInfo.m_guideIndex = i
    LocalGuideInfo.setGuideDonext(1)
end
