/*
 * Empty MonoBehaviour base for audio source components; AudioSourceControllerVisitor derives from
 * it.
 */
using FMODUnity;
using Sirenix.OdinInspector;
using UnityEngine;

public class AudioSourceController : MonoBehaviour
{
}
