/*
 * Handles the boss-defeat screen's buttons: ButtonBeStrong opens scene 1 with the home and
 * character level-up layers, while BackHome and ButtonClose open scene 1 alone.
 */
using UnityEngine;
using Config;
using LuaInterface;
using SimpleFramework;

public class BossFightLost : UIBase 
{
	public override void onButtonClick( GameObject button )
	{
		if (button.name == "ButtonBeStrong")
		{
			SceneController.replaceScene (1, "homepage/ui_home", "CharacterLevelUp/ui_CharacterLevelUp");
		}
		else if (button.name == "BackHome")
		{
			SceneController.replaceScene (1);
		}
		else if (button.name == "ButtonClose") 
		{
			SceneController.replaceScene (1);
		}
	}
}
