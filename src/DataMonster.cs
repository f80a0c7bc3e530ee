/*
 * Loads a monster row, keeping only its "image" number.
 */
using SimpleFramework;

public class DataMonster : XlsDataBase
{
    public int ImageId;

    public DataMonster(int id) : base("monster", id)
    {
        ImageId = Util.Int(row["image"]);
    }
}
