-- Shared by the exported game tables: XlsData(fields, rows) gives the accessors of a table whose rows
-- hold the values of `fields` in order, the first being the row's id.
function XlsData(fields, rows)
    local t, byId = {}, {}
    for _, row in ipairs(rows) do byId[row[1]] = row end

    local function keyed(row)
        if row == nil then return nil end
        local r = {}
        for i, field in ipairs(fields) do r[field] = row[i] end
        return r
    end

    function t.getValueTable(id) return keyed(byId[id]) end

    function t.getValue(id) return table.unpack(byId[id]) end

    function t.getValueFieldByIndex(i, field) return keyed(rows[i])[field] end

    function t.getIds()
        local ids = {}
        for i, row in ipairs(rows) do ids[i] = row[1] end
        return table.unpack(ids)
    end

    return t
end
