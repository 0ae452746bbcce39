/*
 * Gives a sign prefab a Guid, a layout Priority and two corner transforms, whose local x sets its
 * width, drawn as spheres when selected.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using System;

public class SignWidget : SerializedMonoBehaviour
{
	public Guid Id;
	
	[Tooltip("A higher priority is always on the left")]
	public int Priority;
	
	public Transform Topeft;
	public Transform BottomRight;

	private void OnDrawGizmosSelected()
	{
		Gizmos.DrawSphere(Topeft.position, 0.3f);
		Gizmos.DrawSphere(BottomRight.position, 0.3f);
	}
}
