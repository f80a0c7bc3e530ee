/*
 * Shows a package popup in one of three layouts chosen by layerSign and buys the package either
 * through in-app payment or with in-game diamonds or coins. Start reads the layout from Data[0],
 * may swap layout 1 for 2, starts the optional star animation, and then initLayer loads the
 * DataPackage and sets the labels, price, visible objects and buy-button text. Button_all flips
 * between layouts 1 and 2 by calling initLayer again. A successful payment records the layout in
 * m_chaorenzhandui, grants the package reward and hooks roleCallback to advance the new-player
 * guide. The close button also advances that guide, but only when it is at the shoufeilibao step.
 */
using UnityEngine;
using SimpleFramework;
using LuaInterface;
using System.Collections.Generic;

public class UISuperTeam : UIBase {
    /// <summary>
    /// The package shown right now; it is null until initLayer sets it from layerSign.
    /// </summary>
    public DataPackage data;
    //layerSign : 1. 整体   2. 小队   3. 具体某个大礼包
    protected int layerSign;


    /// <summary>
    /// Star children under Node_star, filled in only one app-name case of bgstarAnimation; starShow
    /// is scheduled only there too.
    /// </summary>
    protected Transform[] stars;

    void Start() {

        layerSign = Util.Int(Data[0]);

        //已经解锁超人战队
        LuaTable localdata = LuaManager.Instance["localdata/localplayerinfo"].getTable("LocalPlayerInfo");
        int chaorenzhandui = Util.Int(localdata["m_chaorenzhandui"].ToString());
        // A successful payment in layout 1 is what writes 1 to this flag, so after that purchase a
        // request for layout 1 opens layout 2 instead.
        if(layerSign == 1 && chaorenzhandui == 1) {
            //第二次show超人战队就置为 2
            layerSign = 2;            
        }

        bgstarAnimation();
        initLayer();
    }


    /// <summary>
    /// Other app names get no star animation. For the one that does, the children must be named
    /// star0 up to star(childCount - 1), and starShow then fires every 0.1 s after a 0.5 s delay.
    /// </summary>
    void bgstarAnimation() {
        string appname = AppConst.AppName;
        switch(appname) {
            case "happyrun": {
                    break;
                }
            case "doulong": {
                    Transform starnode = transform.FindChild("Anchor_center/Node_star");

                    int childCount = starnode.childCount;

                    stars = new Transform[childCount];
                    for(int i = 0; i < childCount; ++i) {
                        stars[i] = starnode.FindChild(("star" + i.ToString()));
                    }

                    InvokeRepeating("starShow", 0.5f, 0.1f);

                    break;
                }
        }
    }
    
    void starShow() {
        // Each tick picks one star at random, enables its animator and calls Play for bg_star_idle
        // and then for bg_star.
        int showstarindex = GamePlugin.Random(0, stars.Length);
        Animator ani = stars[showstarindex].GetComponent<Animator>();

        ani.enabled = true;

        ani.Play("bg_star_idle");
        ani.Play("bg_star");
    }

    void initLayer() {
        // Layouts 1 and 2 always load packages 4 and 3; layout 3 takes the package id from
        // Data[1], which must then be an int.
        if(layerSign == 1) {
            data = new DataPackage(4);
        } else if(layerSign == 2) {
            data = new DataPackage(3);
        } else if(layerSign == 3) {
            int packageid = (int)Data[1];
            data = new DataPackage(packageid);
        }


        PluginUmeng.Event("PackageShow", data.Id.ToString());

        Transform anchor = transform.FindChild("Anchor_center");

        // 包名label
        Transform packagelabel = anchor.FindChild("Sprite/Label");
        // 包描述
        Transform packagedesc = anchor.FindChild("Sprite_desc/Label_desc");

        Transform role_boss = anchor.FindChild("role_10005");
        Transform role_xiaoguai = anchor.FindChild("role_10003");
        Transform sprite_alll = anchor.FindChild("Sprite_all");

        // 价格
        Transform pricevalue = anchor.FindChild("Button_buy/Sprite_price");
        Transform valuelabel = pricevalue.FindChild("value");

        Transform bg12 = anchor.FindChild("Sprite_bg1");
        Transform bg23 = anchor.FindChild("Sprite_bg2");
        Transform bg34 = anchor.FindChild("Sprite_bg3");

        Transform button_buy = anchor.FindChild("Button_buy");
        Transform button_all = anchor.FindChild("Button_all");
        Transform l_button_all = button_all.FindChild("Label");

        packagelabel.GetComponent<UILabel>().text = data.Name;

        string paybuttonlabel = null;
        //出价格
        if(data.Payid != -1) {
            // A Payid other than -1 means a real-money price: the pay index comes from
            // Payment.getPayIndex, and the price text comes from the recharge table's price field,
            // which also builds the buy-button text. Otherwise data.Price is shown, and the button
            // text stays null unless layout 3 sets it below.
            int payindex = Util.Int(LuaManager.callFunction("config/payment", "Payment.getPayIndex", data.Payid)[0]);
            string price = LuaManager.callFunction("xlsdata/ld_recharge", "LuaData_recharge.getValueFieldByIndex", payindex, "price")[0].ToString();
            valuelabel.GetComponent<UILabel>().text = price;
            paybuttonlabel = price + "元购买";
        } else {
            valuelabel.GetComponent<UILabel>().text = data.Price.ToString();
        }

        //显示切换
        if(layerSign == 1) {
            //超人整队
            role_boss.gameObject.SetActive(true);
            role_xiaoguai.gameObject.SetActive(true);
            sprite_alll.gameObject.SetActive(false);

            bg12.gameObject.SetActive(false);
            bg23.gameObject.SetActive(true);
            bg34.gameObject.SetActive(true);

            string appname = AppConst.AppName;
            switch(appname) {
                case "happyrun": {
                        l_button_all.GetComponent<UILabel>().text = "全部超人";
                        break;
                    }
                case "doulong": {
                        l_button_all.GetComponent<UILabel>().text = "斗龙全家桶";

                        break;
                    }
            }
        } else if(layerSign == 2) {
            //超人小队
            role_boss.gameObject.SetActive(false);
            role_xiaoguai.gameObject.SetActive(false);
            sprite_alll.gameObject.SetActive(true);

            bg12.gameObject.SetActive(true);
            bg23.gameObject.SetActive(false);
            bg34.gameObject.SetActive(false);

            string appname = AppConst.AppName;
            switch(appname) {
                case "happyrun": {
                        l_button_all.GetComponent<UILabel>().text = "超人小队";
                        break;
                    }
                case "doulong": {
                        l_button_all.GetComponent<UILabel>().text = "斗龙小队";
                        break;
                    }
            }
            LuaTable localdata = LuaManager.Instance["localdata/localplayerinfo"].getTable("LocalPlayerInfo");
            int chaorenzhandui = Util.Int(localdata["m_chaorenzhandui"].ToString());
            // Once m_chaorenzhandui is 1, layout 2 hides Button_all, so the player cannot switch
            // back to layout 1, and the buy button moves down to y = -350.
            if(chaorenzhandui == 1) {
                button_buy.localPosition = new Vector3(0, -350.0f, 0);
                button_all.gameObject.SetActive(false);

                role_boss.gameObject.SetActive(false);
                role_xiaoguai.gameObject.SetActive(false);
                sprite_alll.gameObject.SetActive(true);
                bg12.gameObject.SetActive(true);
                bg23.gameObject.SetActive(false);
                bg34.gameObject.SetActive(false);
            }
        } else if(layerSign == 3) {
            role_boss.gameObject.SetActive(false);
            role_xiaoguai.gameObject.SetActive(false);

            // The role is looked up by the package id, and its prefab is placed under role_sign's
            // parent at role_sign's local position and scale.
            DataRole roledata = new DataRole(data.Id);
            Object obj = AssetsManager.Load("Prefabs/rolers/role_" + roledata.ImageId);
            GameObject roleobj = (GameObject)Instantiate(obj);
            Transform Sprite_icon = anchor.FindChild("role_sign");

            roleobj.transform.parent = Sprite_icon.parent;
            
            roleobj.transform.localScale = Sprite_icon.localScale;
            roleobj.transform.localPosition = Sprite_icon.localPosition;


            // The effect is parented to the role with a fixed offset, a fixed rotation and a 1000x
            // scale.
            obj = AssetsManager.Load("Prefabs/effect/Character UI effects");
            GameObject newlight = (GameObject)Instantiate(obj);
            newlight.transform.parent = roleobj.transform;
            newlight.transform.localPosition = new Vector3(0, 0, 100);
            newlight.transform.localEulerAngles = new Vector3(-90, -180, 0);
            newlight.transform.localScale = new Vector3(1000, 1000, 1000);

            button_buy.localPosition = new Vector3(0, -350.0f, 0);
            button_all.gameObject.SetActive(false);

            Transform icon1 = pricevalue.FindChild("icon1");
            Transform icon2 = pricevalue.FindChild("icon2");

            icon1.gameObject.SetActive(false);
            icon2.gameObject.SetActive(true);

            UISprite icon2sprit = icon2.GetComponent<UISprite>();

            // ValueType 1 prices the package in diamonds and 2 in coins; the same field picks the
            // currency branch in checkMoney.
            if(this.data.ValueType == 1) {
                icon2sprit.spriteName = "common_diamond";                
                paybuttonlabel = "仅售" + this.data.Price.ToString() + "钻石";
            } else if(this.data.ValueType == 2) {
                icon2sprit.spriteName = "common_coin";
                paybuttonlabel = "仅售" + this.data.Price.ToString() + "金币";
            }
            
            bg12.gameObject.SetActive(true);
            bg23.gameObject.SetActive(false);
            bg34.gameObject.SetActive(false);
        }

        packagedesc.GetComponent<UILabel>().text = data.Description;

        Transform l_buttonbuy = button_buy.FindChild("Label");
        l_buttonbuy.GetComponent<UILabel>().text = paybuttonlabel;
    }

    public override void onButtonClick(GameObject button) {
        if(button.name == "Button_buy") {
            
            // After this event, layout 3 pays with in-game currency, while layouts 1 and 2 start
            // an in-app purchase of one unit whose result arrives in callback.
            PluginUmeng.Event("JSBugchaorenNum", data.Name);

            //钻石购买
            if(layerSign == 3) {
                checkMoney();
            } else
            IAPPayment.getInstance().Purchase(data.Payid, 1, callback);
        } else if(button.name == "Button_all") {
            // Only layouts 1 and 2 toggle here; initLayer for them reuses the objects already in
            // the scene and just changes which package and objects are shown.
            if(layerSign == 1) {
                layerSign = 2;
            } else if(layerSign == 2) {
                layerSign = 1;
            }

            initLayer();
        } else if(button.name == "Button_close") {
            
            int guideindex = Util.Int(LuaManager.callFunction("localdata/localguideinfo", "LocalGuideInfo.getGuideIndex")[0].ToString());
            LuaTable guidetiptable = (LuaTable)LuaManager.callFunction("localdata/localguideinfo", "LocalGuideInfo.getGuideTable")[0];

            // Closing at the shoufeilibao guide step clears the guide's do-next flag with 0 and
            // moves on to the next step; at any other step the guide is left alone.
            if(guideindex == Util.Int(guidetiptable["shoufeilibao"].ToString())) {
                LuaManager.callFunction("localdata/localguideinfo", "LocalGuideInfo.setGuideDonext", 0);
                LuaManager.callFunction("localdata/localguideinfo", "LocalGuideInfo.setGuideIndex", guideindex + 1);
            }


            UIController.popUI();
        }
    }

    /// <summary>
    /// Registered as the role reward callback after a successful payment, it jumps the guide to the
    /// step after shoufeilibao and runs that step, whatever the current index is.
    /// </summary>
    public bool roleCallback(int buttonIndex) {
        //新手引导
        LuaTable guidetiptable = (LuaTable)LuaManager.callFunction("localdata/localguideinfo", "LocalGuideInfo.getGuideTable")[0];
        LuaManager.callFunction("localdata/localguideinfo", "LocalGuideInfo.setGuideIndex", Util.Int(guidetiptable["shoufeilibao"].ToString()) + 1);
        LuaManager.callFunction("localdata/localguideinfo", "LocalGuideInfo.GuideByIndex", Util.Int(guidetiptable["shoufeilibao"].ToString()) + 1);

        return true;
    }

    /// <summary>
    /// Callback for the coin notice popup: it closes this popup, opens shop/ui_buy and returns
    /// false.
    /// </summary>
    public bool closeUI(int buttonIndex) {
        UIController.popUI();
        UIController.runUI("shop/ui_buy");
        return false;
    }
    /// <summary>
    /// Callback for the not-enough-diamonds box: button 0 closes this popup and opens shop/ui_pay
    /// with a false return, and any other button just returns true.
    /// </summary>
    public bool messageboxCallback(int buttonIndex) {
        if(buttonIndex == 0) {            
            UIController.popUI();
            UIController.runUI("shop/ui_pay");
            return false;
        }
        return true;
    }

    void checkMoney() {
        LuaTable localdata = LuaManager.Instance["localdata/localplayerinfo"].getTable("LocalPlayerInfo");
        int money_coin = Util.Int(localdata["m_Coin"]);
        int money_diamond = Util.Int(localdata["m_Diamond"]);

        // Balances come from the saved player info. A shortfall only opens a prompt, while a
        // sufficient balance closes this popup, deducts Price through Lua and grants RewardId. A
        // ValueType other than 1 or 2 does nothing.
        if(data.ValueType == 1) {
            if(money_diamond < data.Price) {
                UIMessagebox.Show("钻石不足,请充值");
                UIMessagebox.setCallBack(messageboxCallback);
            } else {
                //超人合体
                if(data.Id == 10100) {
                    // Package 10100 also sets the m_shouchonglibao flag to "1" and saves it before
                    // the purchase goes through.
                    LuaTable localdata2 = LuaManager.Instance["localdata/localplayerinfo"].getTable("LocalPlayerInfo");
                    localdata2["m_shouchonglibao"] = "1";
                    LuaManager.callFunction("localdata/localplayerinfo", "LocalPlayerInfo.Save");
                }


                PluginUmeng.Event("JSBugchaorenSuccess", data.Id.ToString());

                // The popup closes before the diamonds are deducted and the reward is requested.
                UIController.popUI();
                LuaManager.callFunction("localdata/localplayerinfo", "LocalPlayerInfo.ChangeDiamond", -data.Price);
                UIRewardLayer.getReward(data.RewardId);
            }
        } else if(data.ValueType == 2) {
            if(money_coin < data.Price) {
                // The result of pushUI is cast to UINoticeCoin so that closeUI can be registered
                // as its callback.
                UINoticeCoin ui = (UINoticeCoin)(UIController.pushUI("homepage/ui_noticecoin"));
                ui.setCallBack(closeUI);
            } else {
                PluginUmeng.Event("JSBugchaorenSuccess", data.Id.ToString());

                UIController.popUI();
                //金币
                LuaManager.callFunction("localdata/localplayerinfo", "LocalPlayerInfo.ChangeCoin", -data.Price);
                UIRewardLayer.getReward(data.RewardId);
            }
        }




    }

    void callback(IAPPayment.PayRes state, Dictionary<string, string> info) {
        LuaTable localdata = LuaManager.Instance["localdata/localplayerinfo"].getTable("LocalPlayerInfo");

        // Only Success changes saved state: layout 1 stores 1 and layout 2 stores 2 in
        // m_chaorenzhandui, which Start and initLayer read on later opens. Every other result
        // shows a tip, except NoNotice, which only prints.
        switch(state) {
            case IAPPayment.PayRes.Success: {
                    if(layerSign == 1) {
                        localdata["m_chaorenzhandui"] = 1;
                    } else if(layerSign == 2) {
                        localdata["m_chaorenzhandui"] = 2;
                    }

                    LuaManager.callFunction("localdata/localplayerinfo", "LocalPlayerInfo.Save");

                    PluginUmeng.Event("JSBugchaorenSuccess", data.Id.ToString());
                    PluginUmeng.Pay(data.Price, data.Name, 1);
                    
                    UIController.popUI();
                    UIRewardLayer.getReward(data.RewardId);
                    // roleCallback is registered right after the reward is requested.
                    UIRoleReward.setCallBack(roleCallback);

                    break;
                }
            case IAPPayment.PayRes.Fail: {
                    UITiplayer.Show("付费失败");
                    break;
                }
            case IAPPayment.PayRes.Cancel: {
                    UITiplayer.Show("付费取消");
                    break;
                }
            case IAPPayment.PayRes.TimeOut: {
                    UITiplayer.Show("付费超时");
                    break;
                }
            case IAPPayment.PayRes.SimIllegal: {
                    UITiplayer.Show("支付异常，请检查SIM卡和飞行模式设置");
                    break;
                }
            case IAPPayment.PayRes.ChargeIllegal: {
                    UITiplayer.Show("付费异常");
                    break;
                }
            case IAPPayment.PayRes.UnknowOperator: {
                    UITiplayer.Show("未知运营商！");
                    break;
                }
            case IAPPayment.PayRes.NoSimcard: {
                    UITiplayer.Show("未检测到SIM卡，无法完成支付");
                    break;
                }
            case IAPPayment.PayRes.NoNotice: {
                    print("IAPPayment PayRes NoNotice");
                    break;
                }

            default: {
                    UITiplayer.Show("付费失败");
                    break;
                }
        }
    }


}
