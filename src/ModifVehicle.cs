/*
 * Sets isModif on the Player's VehicleDamage while the player is inside this trigger and clears it
 * when the player leaves.
 */
using UnityEngine;
using EVP;

public class ModifVehicle : MonoBehaviour {

	private VehicleDamage vehicleDamage;
	
	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			vehicleDamage = other.GetComponent<VehicleDamage>();
			vehicleDamage.isModif = true;
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.tag == "Player")
		{
		  	vehicleDamage = other.GetComponent<VehicleDamage>();
			vehicleDamage.isModif = false;
		}
	}
}
