/*
 * Shows the player's profile panel. Init binds the close, rename, gift key, sound and icon
 * buttons. Refresh fills name, level, level cap, account and experience, loads the player icon
 * texture asynchronously into a masked material, and sets the sound button's sprites and label
 * from the saved setting. The panel scales in on Active and out on DeActive, with base.DeActive
 * deferred until the shrink ends.
 */
using UnityEngine;

class PlayerInfoFrame : BaseFrame
{
    public PlayerInfoFrame() :
        base(FrameID.PLAYER_INFO_FRAME, "PlayerInfoFrame")
    {

    }

    PlayerInfoFrameNGUI Script { get { return FrameObj ? FrameObj.GetComponent<PlayerInfoFrameNGUI>() : null; } }

    public override void Init()
	{
        base.Init();
        if (Script != null)
        {
            Script.BtnCloseListener.onClick = (GameObject go) =>
            {
                App.UI.DeActive(ID);
            };

            Script.BtnChangeNameListener.onClick = (GameObject go) =>
            {
                // PlayerNameFrame serves both buttons; the first argument is false for renaming
                // and true for the gift key.
                PlayerNameFrame.ActiveFrame(false, false);
            };

            Script.BtnGiftKeyListener.onClick = (GameObject go) =>
			{
				PlayerNameFrame.ActiveFrame(true, false);
            };

            Script.BtnSoundListener.onClick = (GameObject go) =>
            {
                // The toggle is saved at once, and Refresh redraws the sound button.
                App.Prop.Account.SoundOpen = !App.Prop.Account.SoundOpen;
                App.Prop.Account.SaveSetting();
                Refresh();
            };

            Script.BtnChangeIconListener.onClick = (go) =>
            {
                // The chosen icon is only sent to the server; this panel is not redrawn here.
                SelectHeroFrame.SelectIconCallBack callBack = (string icon) =>
                {
                    App.RPC.Remote.playerResetIcon(icon);
                };
                SelectHeroFrame.ActiveFrame(callBack);
            };
            
            // The gift key button is hidden when SysConf.IS_VERIFY_VERSION is set.
            Script.BtnGiftKeyListener.gameObject.SetActive(!SysConf.IS_VERIFY_VERSION);
        }
	}

    public override void Refresh()
    {
        base.Refresh();

        if (Script != null)
        {
            Script.LabNameLabel.text = App.Prop.Player.Name;
            Script.LabLevelLabel.text = App.Prop.Player.Level.ToString();
            Script.LabLvMaxLabel.text = App.Prop.Player.LevelConf.maxHeroLv.ToString();
            Script.LabAccountLabel.text = App.Prop.Account.Name;
            int curExp = PlayerProp.CalcCurExp(App.Prop.Player.ExpTotal);
            int expToLvUp = PlayerProp.CalcExpToLvUP(App.Prop.Player.ExpTotal);
            // Shows current over total, e.g. curExp 40 and expToLvUp 60 give "40 [dc0000]/ 100";
            // at zero or below, entry 3600 is shown instead.
            Script.LabExpLabel.text = expToLvUp > 0 ? 
                (PlayerProp.CalcCurExp(App.Prop.Player.ExpTotal) + " [dc0000]/ " + (curExp + expToLvUp).ToString())
                : TextConfig.dic[3600].value;
			
            // Loads "<icon>.bundle" from the texture path; the callback builds a material with the
            // Custom/ColoredMask shader and borrows the _MaskTex of the hero icon template.
            UnityFramework.Resource.UFResource.ReqTexture(
                ResPathManager.GetResPath(
                ResPathManager.TexturePath, App.Prop.Player.Icon + ".bundle"),
                (tex) =>
                {
                    Material mat = UnityFramework.Runtime.UFRuntime.GetMaterial(tex, Shader.Find("Custom/ColoredMask"), " iconMask");
                    mat.SetTexture("_MaskTex", App.UI.Root.HeroIconTmp.BGEx.material.GetTexture("_MaskTex"));
                    Script.HeadIconTexture.material = mat;
                });

            UISprite soundSprite = Script.BtnSoundListener.GetComponentInChildren<UISprite>();
            UIImageButton imgBtn = Script.BtnSoundListener.GetComponent<UIImageButton>();
            UILabel soundLabel = Script.BtnSoundListener.GetComponentInChildren<UILabel>();
            // One sprite name feeds the sprite and the normal, disabled and hover states; the
            // pressed state uses the "_down" variant.
            soundSprite.spriteName = imgBtn.normalSprite = imgBtn.disabledSprite = imgBtn.hoverSprite = App.Prop.Account.SoundOpen ? "anniu_4" : "anniu_5";
            imgBtn.pressedSprite = App.Prop.Account.SoundOpen ? "anniu_4_down" : "anniu_5_down";

            soundLabel.text = App.Prop.Account.SoundOpen ? TextConfig.dic[2701].value : TextConfig.dic[2700].value;
        }
    }
    public override void Active()
    {
        base.Active();
        ScaleObj(Script ? Script.MainObj : null, true, go =>
            {
                // _disableViewports is set only after the scale-in completes.
                _disableViewports = true;
            });
    }

    public override void DeActive()
    {
        ScaleObj(Script ? Script.MainObj : null, false, go =>
            {
                base.DeActive();
            });
    }
}
