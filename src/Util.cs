using System;
using System.Globalization;

namespace SimpleFramework
{
    /// <summary>
    /// Converts what Lua hands back (long, double or string) to C# values.
    /// </summary>
    public class Util
    {
        public static int Int(object o)
        {
            return Convert.ToInt32(o, CultureInfo.InvariantCulture);
        }

        public static float Float(object o)
        {
            return Convert.ToSingle(o, CultureInfo.InvariantCulture);
        }

        public static bool Bool(object o)
        {
            return Convert.ToBoolean(o, CultureInfo.InvariantCulture);
        }
    }

    public class AppConst
    {
        // The build: "happyrun" or "doulong"; the prefabs' children differ between the two.
        public static string AppName = "doulong";
    }
}
