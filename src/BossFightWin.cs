/*
 * Shows the boss-victory screen, writing the kill time from Data[0] as minutes and seconds into a
 * label on start. Clicking the box grants the current stage's boss drop and swaps the box to its
 * opened sprite; the close and home buttons return to scene 1.
 */
using UnityEngine;
using Config;
using LuaInterface;
using SimpleFramework;

public class BossFightWin : UIBase 
{
	public GameObject m_KillBossTime;
	public GameObject m_box;

	/// <summary>
	/// Set after the first OpenBox click, so later clicks on this screen grant nothing more.
	/// </summary>
	private bool m_isGetReward;
	
	void Start()
	{
		initUI();
	}
	
	void initUI()
	{
		int killBossTime = (int)this.Data[0];
		
		UILabel _killBossTime = m_KillBossTime.GetComponent<UILabel>();
		
		_killBossTime.text = FormatTime(killBossTime);
	}
	
	/// <summary>
	/// Pads minutes and seconds to two digits, so 75 gives "01:15"; minutes are not capped, so 6000
	/// gives "100:00".
	/// </summary>
	string FormatTime(int time)
	{
		string FormatTime = string.Empty;
		int min = time / 60;
		if (min < 10)
		{
			FormatTime = "0" + min.ToString() + ":";
		}
		else 
		{
			FormatTime = min.ToString() + ":";
		}
		
		int sec = time % 60;
		if (sec < 10)
		{
			FormatTime += "0";
			FormatTime += sec.ToString();
		}
		else
		{
			FormatTime += sec.ToString();
		}
		
		return FormatTime;
	}
	
	public override void onButtonClick( GameObject button )
	{
		if (button.name == "OpenBox")
		{
			if (!m_isGetReward)
			{
				// Looks up the boss drop row for the current stage through Lua and reads its
				// drop_id.
				LuaTable rewardTalbe = (LuaTable)LuaManager.callFunction("xlsdata/ld_Boss_drop", "LuaData_Boss_drop.getValueTable", GameAttribute.StageId)[0];
				int drop_id = Util.Int (rewardTalbe ["drop_id"]);

				UIRewardLayer.getReward(drop_id);
				m_isGetReward = true;
				
				UISprite boxImage = m_box.GetComponent<UISprite>();
				boxImage.spriteName = "bossbattle_baoxiang2";
				UIButton boxButton = m_box.GetComponent<UIButton>();
				boxButton.normalSprite = "bossbattle_baoxiang2";
			}
		}
		else if (button.name == "ButtonClose") 
		{
			SceneController.replaceScene (1);
		}
		else if( button.name == "BackHome" )
		{
			SceneController.replaceScene( 1 );
		}
	}
}
