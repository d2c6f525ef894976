/*
 * Turns pointer enter and exit events on an on-screen button into driving flags on the player's
 * VehicleStandardInput, choosing the action by the button's name. Pressing sets the matching flag,
 * clears its opposite and zeroes the related analog input; for example, Btn_Left sets isLeft and
 * clears isRight. Releasing clears both throttle flags or both steering flags, so one release ends
 * that whole axis.
 */
using UnityEngine;
using UnityEngine.UI;
using EVP;

public class TouchController : MonoBehaviour {
	
	private Button button;
	private VehicleStandardInput carInput;
	 
	void Start () {
	
		carInput = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().player.GetComponent<VehicleStandardInput>();
		button = GetComponent<Button> ();
		// The handlers are registered only after carInput is found, so they cannot run without it.
		EventTriggerListener.Get (button.gameObject).onEnter = OnPress;
		EventTriggerListener.Get (button.gameObject).onExit = OnButtonUp;
	}
	
	void OnPress(GameObject go)
	{
	    if(button.name == "Btn_Accel")
		{
			if(go == button.gameObject)
			{
				carInput.forwardInput = 0;
				carInput.isAccel = true;
				carInput.isBack = false;
		        Debug.Log("accel");
			}
		}
		else if(button.name == "Btn_Back")
		{
			if(go == button.gameObject)
			{
				carInput.reverseInput = 0;
				carInput.isAccel = false;
				carInput.isBack = true;
		        Debug.Log("back");
			}
		}
		else if(button.name == "Btn_Right")
		{
				carInput.steerInput = 0;
				carInput.isRight = true;
				carInput.isLeft = false;
		        Debug.Log("back");
		}
		else if(button.name == "Btn_Left")
		{
				carInput.steerInput = 0;
				carInput.isRight = false;
				carInput.isLeft = true;
		        Debug.Log("back");
		}
	}
	
	void OnButtonUp(GameObject go)
	{
		// Release checks the name of the object from the event, not the button field, to pick the
		// axis to clear.
		if(go.name == "Btn_Accel" || go.name == "Btn_Back")
		{
			carInput.forwardInput = 0;
			carInput.reverseInput = 0;
			carInput.isAccel = false;
			carInput.isBack = false;
		    Debug.Log("Accel up");
		}
		else if(go.name == "Btn_Right" || go.name == "Btn_Left")
		{
			carInput.steerInput = 0;
			carInput.isRight = false;
			carInput.isLeft = false;
		    Debug.Log("Steer up");
		}
	}
}
