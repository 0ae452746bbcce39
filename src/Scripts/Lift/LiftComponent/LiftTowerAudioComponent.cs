/*
 * Exposes a tower's anchor object for audio emitters, set in the inspector.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

public class LiftTowerAudioComponent : MonoBehaviour
{
	public GameObject EmitterAnchor;
}
