using SimpleFramework;
using LuaInterface;

/// <summary>
/// 一个星级奖励的rawdata
/// </summary>
public class StarRewardData
{
    /// <summary>
    /// StarNeed 需要达到的星级
    /// </summary>
    public int StarNeed;
    /// <summary>
    /// DropId 奖励道具的ID
    /// </summary>
    public int DropId;
    /// <summary>
    /// GetState 领取状态 1：已经领取 0：未领取
    /// </summary>
    public int GetState;

    /// <summary>
    /// -1 marks an unset entry, distinct from 0, which means not yet claimed.
    /// </summary>
    public StarRewardData()
    {
        this.StarNeed = -1;
        this.DropId = -1;
        this.GetState = -1;
    }
}
