using System.Collections.Generic;
using SimpleFramework;

/// <summary>
/// Gift packages: the single-hero packages are those whose id is a role's.
/// </summary>
public class UILibao
{
    // Opens the bundle screen on a random single-hero package.
    public static void ShowRandomPackage()
    {
        List<int> heroPackages = new List<int>();
        foreach (object id in LuaManager.callFunction("xlsdata/ld_package", "LuaData_package.getIds"))
        {
            if (XlsDataBase.getRow("role", Util.Int(id)) != null)
            {
                heroPackages.Add(Util.Int(id));
            }
        }
        UIController.pushUI("superteam/ui_superteam", 3, heroPackages[GamePlugin.Random(0, heroPackages.Count)]);
    }
}
