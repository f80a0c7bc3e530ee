/*
 * Runs the settings popup: sound and shake toggles, an optional user ID label, a more-games button
 * and a button that recovers a stored bill. On start it refreshes the Lua-side bill list with the
 * current total seconds, then shows only the bill and more-games buttons that apply. The bill
 * button checks connectivity, shows a loading layer and connects; on success it sends a BillResult
 * request for the bill from LocalBillInfo.getBillInfo. The reply clears the request flag, closes
 * the connection and, if it succeeded, removes that bill, grants its drop and refreshes the view.
 */
using UnityEngine;
using System.Collections.Generic;
using Config;
using LuaInterface;
using SimpleFramework;
using SimpleFramework.Manager;

public class UISetting : UIBase
{
	/// <summary>
	/// Both start false; the setters skip unchanged states, so Start's setShakeButtonState(true) is
	/// what first applies the shake sprite.
	/// </summary>
	protected bool bSoundOpen;
	protected bool bShakeOpen;
	
	public GameObject mSoundBg;
	public GameObject mShakeBg;
	
	private string mBillId;
	private int mDropId;
	/// <summary>
	/// Set to 1 while a BillResult request awaits its reply and to 0 otherwise; MsgCallback uses it
	/// to pick the timeout message.
	/// </summary>
	private int mBillRequesting;
	
	void Start()
	{
		setSoundButtonState (SoundManager.SoundEnable);
		setShakeButtonState(true);
		
		setShowUserId();

		long curseconds = DateManager.getInstance().getTotalSeconds();
		LuaManager.callFunction("localdata/localsystemdata", "LocalBillInfo.refreshBilllist", curseconds);

		mBillId = string.Empty;
		mDropId = 0;
		mBillRequesting = 0;
		refreshView();

		// Added here and removed in OnDestroy, so network errors reach MsgCallback only while this
		// popup exists.
		UNotificationCenter.sharedNotificationCenter().addObserver("Msg_NetworkError", MsgCallback);
	}
	
	void OnDestroy()
	{
		UNotificationCenter.sharedNotificationCenter().removeObserver("Msg_NetworkError", MsgCallback);
	}

	//refresh view
	void refreshView()
	{
		// Collects the buttons that stay visible; if exactly one remains it is moved to x = 0,
		// otherwise positions stay as laid out.
		List<GameObject> lstBtn = new List<GameObject>();
		GameObject objBillControl = transform.FindChild("Anchor_center/Sprite_bg1/Button_dingdan").gameObject;
		GameObject objMoreControl = transform.FindChild("Anchor_center/Sprite_bg1/Button_more").gameObject;

		int billcount = Util.Int (LuaManager.callFunctionWithOneParam ("localdata/localsystemdata", "LocalBillInfo.getBillCount"));
		if (billcount <= 0) 
		{
			objBillControl.SetActive(false);
		}
		else
		{
			lstBtn.Add(objBillControl);
		}

		if (!LuaManager.ConfigHaveKey ("bMoreGame")) 
		{
			objMoreControl.SetActive(false);
		}
		else
		{
			lstBtn.Add(objMoreControl);
		}

		if (lstBtn.Count == 1) 
		{
			Vector3 popv = lstBtn [0].transform.localPosition;
			popv.x = 0;
			lstBtn[0].transform.localPosition = popv;
		}
	}

	void setSoundButtonState(bool state)
	{
		// Equal states return early, so SoundManager is told only when the state actually changes.
		if( state == bSoundOpen )
			return;

		bSoundOpen = state;
		UISprite s = mSoundBg.GetComponent<UISprite>();
		if(state) 
		{
			s.spriteName = "setting_frame2";
		}
		else 
		{
			s.spriteName = "setting_frame1";
		}

		SoundManager.Instance.setSoundState( state );
	}

	void setShakeButtonState(bool state)
	{
		if( state == bShakeOpen )
			return;
		
		bShakeOpen = state;
		UISprite s = mShakeBg.GetComponent<UISprite>();
		if(state) 
		{
			s.spriteName = "setting_frame2";
		}
		else 
		{
			s.spriteName = "setting_frame1";
		}
	}

	void setShowUserId()
	{
		bool bShow = LuaManager.ConfigHaveKey("bShowUserId");
		if (bShow) {
			// The label is activated and filled only when the config has bShowUserId.
			Transform tfLabel = transform.FindChild ("Anchor_center/Sprite_bg1/Label_userid");
			tfLabel.gameObject.SetActive (true);
			string userid = IAPUserLogin.getLoginInfo ("user_id");
			tfLabel.GetComponent<UILabel> ().text = "用户ID：" + userid;
		}
	}
	
	public override void onButtonClick( GameObject button )
	{
		print( button.name );
		
		if( button.name == "Button_close" ) {
			UIController.popUI();
		}
		else if( button.name == "Button_sound" ) {
			setSoundButtonState( !bSoundOpen );
		}
		else if( button.name == "Button_shake" ) {
			setShakeButtonState( !bShakeOpen );
		}
		else if( button.name == "Button_more" ) {
			IAPPayment.getInstance().MoreGame();
		}
		else if( button.name == "Button_dingdan" ) {
			connectNetwork();
		}
	}

	void connectNetwork()
	{
		bool bNetwork = SystemManager.isNetworkAvailable ();
		// Without a network the user gets a tip and no connection is tried or loading layer shown.
		if (!bNetwork) {
			UITiplayer.Show("没有网络，请打开网络后重试");
			return;
		}

		UILoadingLayer.show (false);
		NetworkManager.getInstance ().ConnectNetwork (connectCallback);
	}

	void connectCallback(int ret)
	{
		// Only 1 counts as connected; any other value hides the loading layer shown in
		// connectNetwork.
		if (ret == 1) 
		{
			print("网络连接成功！");
			requestBillResult ();
		}
		else
		{
			UITiplayer.Show("网络连接失败，请稍后重试");
			UILoadingLayer.hide();
		}
	}

	//network callback
	void NetworkCallback(int protoNum, byte[] data)
	{
		string protoName = LuaManager.getProtoName (protoNum);
		LuaTable revLua = LuaManager.getLuaReceiveData (protoName, data);
		
		// Only BillResult replies are handled; other protocols are ignored.
		if (protoName == "BillResult") {
			// Clears the flag and closes the connection before reading the result, so the session
			// ends on success and failure alike.
			mBillRequesting = 0;
			NetworkManager.getInstance ().CloseNetwork ();
			UILoadingLayer.hide ();

			LuaTable result = (LuaTable)revLua ["res"];
			bool succeed = Util.Bool (result ["succeed"]);
			print ("UISetting NetworkCallback BillResult succeed = " + succeed);
			if (succeed) {
				getBillSuccess();
			} else {
				UITiplayer.Show("请求支付结果失败，请稍后重试");
			}
		}
	}

	void getBillSuccess()
	{
		// Relies on mBillId and mDropId stored by requestBillResult, so it must run after that
		// call.
		LuaManager.callFunction ("localdata/localsystemdata", "LocalBillInfo.removeBill", mBillId);

		UIRewardLayer.getReward (mDropId);
		refreshView ();
	}

	public void requestBillResult()
	{
		object[] data = LuaManager.callFunction ("localdata/localsystemdata", "LocalBillInfo.getBillInfo");
		// getBillInfo returns the drop id first and the bill id second.
		mDropId = Util.Int (data [0]);
		mBillId = data [1].ToString ();

		//允许查询一个的处理
		string strProto = "BillResult";
		
		int channelid = Util.Int (LuaManager.getConfigData ("sdkpaychannelid"));
		// The payload carries the bill id and the pay channel id read from config.
		byte[] bData = LuaManager.getLuaSendData (strProto, mBillId, channelid);
		int protonum = LuaManager.getProtoId (strProto);
		NetworkManager.getInstance ().SendMessage (protonum, bData, NetworkCallback);
		print (string.Format ("begin requestBillResult = {0},{1}", mBillId, channelid));

		mBillRequesting = 1;
	}

	//msg callback
	public void MsgCallback(string msg, params object[] param)
	{
		if (msg == "Msg_NetworkError") 
		{
			// Any network error hides the loading layer; the timeout tip appears only if a bill
			// request was outstanding.
			UILoadingLayer.hide ();

			if (mBillRequesting == 1) {
				UITiplayer.Show("请求支付结果超时，请稍后重试");
			}

			mBillRequesting = 0;
		}
	}
}
