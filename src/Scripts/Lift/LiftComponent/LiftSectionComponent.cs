/*
 * Base for station components, exposing the left and right transforms that cables attach to.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

public class LiftSectionComponent : SerializedMonoBehaviour
{
	[TitleGroup("Attachement Points")] 
    public Transform    LeftCablePoint;
	[TitleGroup("Attachement Points")] 
	public Transform    RightCablePoint;
}
