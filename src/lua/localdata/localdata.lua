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

-- A function that adds its argument to t[field] and saves.
function LocalDataAdder(t, field)
    return function(d)
        t[field] = t[field] + d
        t.Save()
    end
end
