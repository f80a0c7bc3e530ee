-- Shared by the saved-data modules: LocalData(name, defaults) makes the global table `name` holding
-- the fields of defaults() overlaid by the saved ones, with InitData (back to the defaults, saved),
-- readData (read again) and Save (the data fields are saved under `name`).
function LocalData(name, defaults)
    local t = _G[name] or {}
    _G[name] = t

    function t.readData()
        for k, v in pairs(defaults()) do t[k] = v end
        for k, v in pairs(LocalDataManager.read(name) or {}) do t[k] = v end
    end

    function t.InitData()
        for k, v in pairs(defaults()) do t[k] = v end
        t.Save()
    end

    function t.Save()
        LocalDataManager.save(name, t)
    end

    t.readData()
    return t
end

-- A function that sets t[field] to its argument, or with add adds it, and saves.
function LocalDataField(t, field, add)
    return function(v)
        t[field] = add and t[field] + v or v
        t.Save()
    end
end
