/*
 * Keeps four settings (sound, control scheme, shadows, vehicle damage) in sync across the settings
 * UI masks, static GameController flags and a comma-separated PlayerPrefs string under the key
 * Setting. The masks hold the state: an active sound, shadow or damage mask means that feature is
 * off, and an active acc mask means touch control is off. Each toggle flips its mask, then calls
 * WriteSetting to rebuild and save the string. When gameController is assigned, ReadSettingData
 * and WriteSetting also call SetSetting to apply the masks to scene objects. Start reads the saved
 * string, or saves the current mask state if nothing is stored.
 */
using UnityEngine;

public class SettingManager : MonoBehaviour {

	public GameObject settingPanel;                         //设置面板
	public Transform accMask;
	public Transform touchMask;
	public Transform soundMask;
	public Transform shadowMask;
	public Transform damageMask;
	public GameObject lightNoShadowGo;
	public GameObject lightShadowGo;
	public GameObject accControlGo;
	public GameObject touchControlGo;
	
	public GameController gameController;
	
	void Start () {
		ReadSettingData();
	}
	
	public void ShowSettingPanel()
	{
		settingPanel.SetActive(true);
	}
	
	public void HideSettingpanel()
	{
		settingPanel.SetActive(false);
	}
	
	public void SelectAcc()
	{
		accMask.gameObject.SetActive(true);
		touchMask.gameObject.SetActive(false);
		GameController.isTouchControl = false;
		WriteSetting();
		Debug.Log("操作方式：重力操作");
	}
	
	public void SelectTouch()
	{
		accMask.gameObject.SetActive(false);
		touchMask.gameObject.SetActive(true);
		GameController.isTouchControl = true;
		WriteSetting();
		Debug.Log("操作方式：按钮操作");
	}
	
	public void CheckSound()
	{
		// The old mask state decides the toggle: an inactive mask means sound was on, so it
		// becomes muted and the mask is shown.
		if(!soundMask.gameObject.activeSelf)
		{
			GameController.isSound = false;
			soundMask.gameObject.SetActive(true);
		}
		else
		{
			GameController.isSound = true;
			soundMask.gameObject.SetActive(false);
		}
		
		
		// Volume is changed here only when no gameController is assigned; otherwise
		// AudioListener.volume is left as it was.
		if(gameController == null)
		{
		   if(GameController.isSound)
		   {
		      AudioListener.volume = 1;	
		   }
		   else
		   {
		      AudioListener.volume = 0;	
		   }
		}
		 
		WriteSetting();
		Debug.Log("isSound:  "+GameController.isSound + "  "+AudioListener.volume);
	}
	
	
	public void CheckShadow()
	{
		if(shadowMask.gameObject.activeSelf)
		{
			shadowMask.gameObject.SetActive(false);
		}
		else
		{
			shadowMask.gameObject.SetActive(true);
		}
		WriteSetting();
		Debug.Log("是否显示阴影："+ (!shadowMask.gameObject.activeSelf));
	}
	
	public void CheckDamage()
	{
		if(damageMask.gameObject.activeSelf)
		{
			damageMask.gameObject.SetActive(false);
		}
		else
		{
			damageMask.gameObject.SetActive(true);
		}
		WriteSetting();
		Debug.Log("是否汽车伤害："+ (!damageMask.gameObject.activeSelf));
	}
	
	private void ReadSettingData()
	{
		    string settingData = PlayerPrefs.GetString("Setting");
		
		    // When nothing is stored, the current mask state is saved instead of read.
		    if(settingData.Length <= 0)
		    {      
			   WriteSetting();
		    }
		    else
		    {
				 // Fields are read in the order sound, control, shadow, damage, e.g.
				 // "1,touch,open,close" means sound on, touch control, shadows shown, damage off.
				 // Any control value but acc selects touch, and any shadow or damage value but
				 // open turns that feature off; at least four fields are needed.
				 string[] setArray = settingData.Split(',');
				if(setArray[0] == "1")
				{
					AudioListener.volume = 1;
					GameController.isSound = true;
					soundMask.gameObject.SetActive(false);
				}
				else
				{
					AudioListener.volume = 0;
					GameController.isSound = false;
					soundMask.gameObject.SetActive(true);
				}
				
				if(setArray[1] == "acc")
				{
					GameController.isTouchControl = false;
					accMask.gameObject.SetActive(true);
					touchMask.gameObject.SetActive(false);
				}
				else
				{
					GameController.isTouchControl = true;
					accMask.gameObject.SetActive(false);
					touchMask.gameObject.SetActive(true);
				}
				
				if(setArray[2] == "open")
				{
					shadowMask.gameObject.SetActive(false);
				}
				else
				{
					shadowMask.gameObject.SetActive(true);
				}
				
				if(setArray[3] == "open")
				{
					damageMask.gameObject.SetActive(false);
				}
				else
				{
					damageMask.gameObject.SetActive(true);
				}
				
		    }
		
		    if(gameController != null)
		    {
		      SetSetting();
		    }
	}
	
	/// <summary>
	/// Shows the matching control UI and swaps between the shadowed and unshadowed light objects.
	/// It also enables or disables the player's VehicleDamage together with the modif button, so
	/// gameController and its player must be assigned.
	/// </summary>
	public void SetSetting()
	{
		
		    if(accMask.gameObject.activeSelf)
		    {
		        touchControlGo.SetActive(false);
		        accControlGo.SetActive(true);
		    }
		    else
		    {
		        touchControlGo.SetActive(true);
		        accControlGo.SetActive(false);
		    }
		
		    if(shadowMask.gameObject.activeSelf)
		    {
		    	lightShadowGo.SetActive(false);
				lightNoShadowGo.SetActive(true);
		    }
		    else
		    {
		    	lightShadowGo.SetActive(true);
				lightNoShadowGo.SetActive(false);
		    }
		
		    if(damageMask.gameObject.activeSelf)
		    {
		        gameController.modifBtnGo.SetActive(false);
		        gameController.player.GetComponent<EVP.VehicleDamage>().enabled = false;
		    }
		    else
		    {
		    	gameController.modifBtnGo.SetActive(true);
		        gameController.player.GetComponent<EVP.VehicleDamage>().enabled = true;
		    }
	}
	
	private void WriteSetting()
	{
		 string soundTemp = string.Empty;
		 if(GameController.isSound)
		 {
		 	soundTemp = 1+string.Empty;
		 }
		 else
		 {
		 	soundTemp = 0+string.Empty;
		 }
		    
		 string controlTemp = string.Empty;
		 if(accMask.gameObject.activeSelf)
		 {
		 	controlTemp = "acc";
		 }
		 else
		 {
		 	controlTemp = "touch";
		 }
		 
		 string shadowTemp = string.Empty;
		 if(shadowMask.gameObject.activeSelf)
		 {
		 	shadowTemp = "close";
		 }
		 else
		 {
		 	shadowTemp = "open";
		 }
		 
		 string damageTemp = string.Empty;
		 if(damageMask.gameObject.activeSelf)
		 {
		 	damageTemp = "close";
		 }
		 else
		 {
		 	damageTemp = "open";
		 }
		 
		 // The field order must match the indices 0 to 3 that ReadSettingData reads; the values
		 // come from the masks and isSound, so they record the state after the caller's change.
		 string controldata = soundTemp + "," + controlTemp +","+shadowTemp + ","+ damageTemp;
		 
		 if(gameController != null)
		 {
		   SetSetting();
		 }
		 
		 PlayerPrefs.SetString("Setting", controldata);
	}
}
