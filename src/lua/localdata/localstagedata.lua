require "localdata/localdata"

-- The passed stages in map order; a first record with m_stageId -1 marks none passed.
LocalData("LocalStageData", function()
    return { m_stages = { { m_stageId = -1, m_stageStar = 0 } } }
end)
