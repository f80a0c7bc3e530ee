require "localdata/localdata"
require "localdata/localplayerinfo"
require "xlsdata/ld_role"

local function newRole(id)
    return { m_id = id, m_Skill2 = LuaData_role.getValueTable(id).skill_2 }
end

LocalData("LocalRoleList", function() return { m_roles = { newRole(10001) } } end)

-- The role the player plays.
function LocalRoleList.getCurRole()
    for _, role in ipairs(LocalRoleList.m_roles) do
        if role.m_id == LocalPlayerInfo.m_CurRoleId then return role end
    end
end

function LocalRoleList.AddRole(id)
    for _, role in ipairs(LocalRoleList.m_roles) do
        if role.m_id == id then return end
    end
    LocalRoleList.m_roles[#LocalRoleList.m_roles + 1] = newRole(id)
    LocalRoleList.Save()
end
