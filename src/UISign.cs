/*
 * Shows a seven-day sign-in reward panel and grants the current day's reward. Start reads the day
 * count from the panel's first data argument, fetches the seven-day row ids from the Lua data
 * module and lays out one slot per day. onButtonClick reuses the same ids and day count when the
 * player claims. Claiming writes the sign id and time into the Lua player table and saves it,
 * closes the panel, hands out the reward and may advance the tutorial step.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleFramework;
using LuaInterface;


public class UISign : UIBase
{

    /// <summary>
    /// Row ids of the seven-day table, in the order the Lua getIds call returns them. Slot i uses
    /// Ids[i], and claiming uses Ids[daycount - 1].
    /// </summary>
    public List<int> Ids = null;
    /// <summary>
    /// 1-based day being claimed. Day 3 highlights slot 3 and claims the reward of Ids[2].
    /// </summary>
    public int daycount = 0;
    // Use this for initialization
    void Start()
    {
        daycount = (int)Data[0];
        Ids    = initDataIds();
		InitLayer();
    }

    public override void onButtonClick(GameObject button)
    {
        if (button.name == "Button_sign")
        {
            LuaTable localPlayerInfoTb = LuaManager.Instance["localdata/localplayerinfo"].getTable("LocalPlayerInfo");
            // Data[0] must be a boxed int and Data[1] a string, or these casts throw. The sign
            // record is saved before the reward is granted.
            localPlayerInfoTb["m_signId"] = (int)Data[0];
            localPlayerInfoTb["m_signTime"] = (string)Data[1];
            LuaManager.callFunction("localdata/localplayerinfo", "LocalPlayerInfo.Save");
            
            LuaTable data = getDataById(Ids[daycount - 1]);
            // The home screen's sign state is set to 2 and the panel is popped before the reward
            // is handed out.
            UIHome.SignState = 2;
            UIController.popUI();
            UIRewardLayer.getReward(Util.Int(data["reward"]));
			PluginUmeng.Event("MRQDClickGetNum", daycount.ToString());


            // The tutorial advances by one step only when its current index equals the step stored
            // under the qiandao key. Claiming at any other step leaves the guide unchanged.
            int index = Util.Int(LuaManager.callFunction("localdata/localguideinfo", "LocalGuideInfo.getGuideIndex")[0].ToString());
            LuaTable guideTable = (LuaTable)(LuaManager.callFunction("localdata/localguideinfo", "LocalGuideInfo.getGuideTable")[0]);
            if (index == Util.Int(guideTable["qiandao"].ToString()))
            {
                LuaManager.callFunction("localdata/localguideinfo", "LocalGuideInfo.setGuideIndex", new object[] { index + 1});
            }
        }
        else if (button.name == "Button_close")
        {
            UIController.popUI();
			return;
		}
    }
	private void InitLayer()
	{
		Transform bg_item =transform.FindChild("Anchor_center/Sprite_bg2");

		// There are always seven slots, so Ids needs at least seven entries. Each slot shows only
		// the first item of its day's drop list.
		for(int i=0; i<7; i++) {
            LuaTable data = getDataById(Ids[i]);
            DataDrops drops = new DataDrops(Util.Int(data["reward"]));
            DataDrop item = drops.getItemAtIndex(0);

			Transform item_bg	=bg_item.FindChild("Sprite_item"+(i+1));
			Transform day_Label	=item_bg.FindChild("Label_day");
			Transform head_go	=item_bg.FindChild("cardhead");
			Transform count_Label	=item_bg.FindChild("Label_count");

			Transform mask		=null;
			Transform checkMark	=null;

			// mask and checkMark are looked up only for doulong and are touched only inside
			// doulong branches below. Leaving them null under happyrun is therefore never
			// dereferenced.
			string appName =AppConst.AppName;
			if(appName=="happyrun"){

			}else if(appName=="doulong"){
				mask		=item_bg.FindChild("Sprite_mask");
				checkMark	=item_bg.FindChild("Sprite_gou");
			}

            day_Label.GetComponent<UILabel>().text = string.Format("第 {0} 天", (i + 1).ToString());
            // Role cards pass true to setHead, and every other object type passes false.
            XlsDataBase.ObjectType ctype = CardHead.getCardType(item.Id);
             if(ctype == XlsDataBase.ObjectType.E_Role) {
                 CardHead.setHead(head_go.gameObject, item.Id, true);
             } else {
                 CardHead.setHead(head_go.gameObject, item.Id, false);
             }
          
            count_Label.GetComponent<UILabel>().text = "x" + item.Number.ToString();


			// Today's slot gets the highlighted background and label colours, and under doulong
			// its mask is also hidden. MakePixelPerfect then resizes the sprite to fit the swapped
			// image.
			if(daycount == (i+1))
			{
				if(appName=="happyrun"){
					item_bg.GetComponent<UISprite>().spriteName ="qiandao_bg1";
					
					day_Label.GetComponent<UILabel>().color =new Color((float)255/255,(float)253/255,(float)215/255);
					day_Label.GetComponent<UILabel>().effectColor =new Color((float)255/255,(float)57/255,(float)3/255);
					
					count_Label.GetComponent<UILabel>().color =new Color((float)255/255,(float)253/255,(float)215/255);
					count_Label.GetComponent<UILabel>().effectColor =new Color((float)255/255,(float)57/255,(float)3/255);
				}else if(appName=="doulong"){
					item_bg.GetComponent<UISprite>().spriteName ="qiandao_bg4";
					
					day_Label.GetComponent<UILabel>().color =new Color((float)255/255,(float)255/255,(float)255/255);
					day_Label.GetComponent<UILabel>().effectColor =new Color((float)255/255,(float)55/255,(float)15/255);
					
					count_Label.GetComponent<UILabel>().color =new Color((float)255/255,(float)255/255,(float)255/255);
					count_Label.GetComponent<UILabel>().effectColor =new Color((float)255/255,(float)55/255,(float)15/255);

					mask.gameObject.SetActive(false);
				}
				item_bg.GetComponent<UISprite>().MakePixelPerfect();

			}else if(daycount > (i+1))
			{
				// Days already passed get a check mark and the claimed look only under doulong.
				// Under happyrun they are left as laid out.
				if(appName=="happyrun"){
					
				}else if(appName=="doulong"){
					checkMark.gameObject.SetActive(true);

					item_bg.GetComponent<UISprite>().spriteName ="qiandao_bg1";

					day_Label.GetComponent<UILabel>().color =new Color((float)255/255,(float)253/255,(float)215/255);
					day_Label.GetComponent<UILabel>().effectColor =new Color((float)255/255,(float)57/255,(float)3/255);
					
					count_Label.GetComponent<UILabel>().color =new Color((float)255/255,(float)253/255,(float)215/255);
					count_Label.GetComponent<UILabel>().effectColor =new Color((float)255/255,(float)57/255,(float)3/255);
				}
			}


		}
	}
	
	/// <summary>
	/// Each Lua return value is parsed through its string form, so any value that is not an integer
	/// throws FormatException.
	/// </summary>
	private List<int> initDataIds() {
		List<int> ids = new List<int>();
		object[] callResult = LuaManager.callFunction("xlsdata/ld_sevenday", "LuaData_sevenday.getIds");
		foreach(object obj in callResult) {
			ids.Add(int.Parse(obj.ToString()));
		}
		return ids;
	}
	
	/// <summary>
	/// Returns the Lua row table for a seven-day id. Its reward field is used above as a drop id.
	/// </summary>
	private LuaTable getDataById(int id)
	{
		object[] callResult = LuaManager.callFunction("xlsdata/ld_sevenday", "LuaData_sevenday.getValueTable", new object[]{ id});
		LuaTable tb = (LuaTable)callResult[0];
		return tb;
	}
}
