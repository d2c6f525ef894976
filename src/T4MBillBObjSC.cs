/*
 * Holds Renderer and Transform references hidden from the Inspector; both components are required
 * on the object.
 */
using UnityEngine;

[RequireComponent (typeof(Transform))]
[RequireComponent (typeof(Renderer))]
public class T4MBillBObjSC : MonoBehaviour {
	 
	[HideInInspector]
	public Renderer Render;
	[HideInInspector]
	public Transform Transf;
}
