/*
 * Places a pointer arrow at a fixed spot ahead of and above the main camera and aims it at target.
 * This happens only while the game is playing in BusMatch or QuickMatch and a target is set.
 */
using UnityEngine;

/// <summary>
/// 小地图指向挂载脚本
/// </summary>
public class Radar : MonoBehaviour {
	
	public float distance = 8.5f;//摄像机距离HUD平面的距离
	[System.NonSerialized]
	public Transform target;//指向目标
	public Transform arrow;//小箭头
	
	private Camera theCamera;
	private Vector3 corners;//四角
	private Transform tx;//摄像机的transform
	private float halfFOV;//摄像机视角的二分之一
	private float height;//小箭头距离摄像机中心的高度
	
	void Start () {
		if(!theCamera)
		{
		  theCamera=Camera.main;
		  halfFOV=theCamera.fieldOfView*0.5f*Mathf.Deg2Rad;
		  height=distance*Mathf.Tan(halfFOV); 	   
		}
		tx=theCamera.transform;
	}
	
	/// <summary>
	/// LateUpdate runs after the frame's other Update calls, so the arrow uses the camera's
	/// position for this frame.
	/// </summary>
	void LateUpdate () {
		if(GameController.gameStatus == GameStatus.Play)
		{
		   if(GameController.gameMode == GameMode.BusMatch)
		   {
			  if(target != null)
			  {
					arrow.transform.position=GetCorners(distance);//设置小箭头的位置
			        arrow.transform.LookAt(target.position);//使小箭头指向目标
			  }		   
		    }
		    else if(GameController.gameMode == GameMode.QuickMatch)
		    {
	              if(target != null)
			      {
					arrow.transform.position=GetCorners(distance);//设置小箭头的位置
			        arrow.transform.LookAt(target.position);//使小箭头指向目标
			      }	        
		    }
		}
	}
	
	Vector3 GetCorners(float distance)//获取摄像机到平面的角度的顶点
	{
	  corners=tx.position;
	  // height is the half-height of the view at distance; with a 60 degree field of view,
	  // 8.5*tan(30°) ≈ 4.91, so the arrow sits about 3.27 units above the view axis and 8.5 units
	  // ahead.
	  corners+=tx.up*height/1.5f;
	  corners+=tx.forward*distance;
	  return corners;
	}
}
