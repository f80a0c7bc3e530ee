/*
 * Runs a chest popup. initLayer spins the background sprite a full turn at speed 30 with iTween,
 * and pressing Button reloads the task list, closes the popup and grants one role id picked at
 * random from a fixed list.
 */
using UnityEngine;
using SimpleFramework;

public class UIBaoxiang : UIBase {


    void Start() {
        initLayer();
    }

    public void initLayer() {
        GameObject ui = GameObject.Find("ui_baoxiang");

        Transform anchor = ui.transform.FindChild("Anchor_center");
        Transform sprite = anchor.FindChild("Sprite_bg");
        Transform sprite_finger = anchor.FindChild("Sprite_finger");


        iTween.RotateBy(sprite.gameObject, iTween.Hash("amount", new Vector3(0, 0, 360), "speed", 30f));




    }
    

    public override void onButtonClick(GameObject button) {
        if(button.name == "Button") {

            UITask.script.Reload();

            var roles = new System.Collections.Generic.List<int>();
            roles.Add(5005);
            roles.Add(5006);
            roles.Add(5007);
            roles.Add(5008);
            roles.Add(5009);
            roles.Add(5010);
            roles.Add(5011);
            roles.Add(5012);
            roles.Add(5030);
            roles.Add(5031);
            roles.Add(5016);
            roles.Add(5020);
            roles.Add(5022);

            // GamePlugin.Random supplies the list index, and the UI is popped before the reward is
            // shown.
            int i = GamePlugin.Random(0, roles.Count);

            UIController.popUI();
            UIRewardLayer.getReward(roles[i]);
        }
    }
}
