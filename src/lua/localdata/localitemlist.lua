require "localdata/localdata"

-- m_items: item id -> number held.
LocalData("LocalItemList", function() return { m_items = {} } end)

function LocalItemList.getItemNum(id)
    return LocalItemList.m_items[id] or 0
end

function LocalItemList.ItemChange(id, d)
    LocalItemList.m_items[id] = LocalItemList.getItemNum(id) + d
    LocalItemList.Save()
end
