/*
 * Spins its own transform around Y and, every timeSpace seconds, advances the shared
 * Garage.carIndex through all of carList, hiding the previous car and showing the next. Past the
 * last entry it wraps: with 32 cars, index 32 hides entry 31 and shows entry 0.
 */
using UnityEngine;

public class ShowCarRotate : MonoBehaviour {

	public Garage garage;
	public float speed = 5;
	[System.NonSerialized]
	public float timer;
	public float timeSpace = 3;
	
	void Start () {
	
		garage.carList[garage.carIndex].SetActive(true);
	}
	
	void Update () {
	
		transform.Rotate(0, speed*Time.deltaTime * 5, 0);
		
		if(Time.time - timer > timeSpace)
		{
			timer = Time.time;
			
			garage.carIndex++;
			
			if(garage.carIndex >= garage.carList.Count)
			{
				garage.carIndex = 0;
				garage.carList[garage.carList.Count-1].SetActive(false);
				garage.carList[garage.carIndex].SetActive(true);
			}
			else if(garage.carIndex < garage.carList.Count && garage.carIndex > 0)
			{
			   garage.carList[garage.carIndex-1].SetActive(false);
			   garage.carList[garage.carIndex].SetActive(true);	
			}
		}
	}
}
