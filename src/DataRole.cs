/*
 * Loads a role row, keeping only its "image" number.
 */
using SimpleFramework;

public class DataRole : XlsDataBase
{
    public int ImageId;

    public DataRole(int id) : base("role", id)
    {
        ImageId = Util.Int(row["image"]);
    }
}
