/*
 * Component on a visitor prefab that finds its pelvis child at start and builds one animation
 * graph on the first Reset.
 */
using UnityEngine;
using UnityEngine.Animations;
using System.Linq;
using DORBEDEX.Unity;

public class VisitorAnimationController : MonoBehaviour
{
    public VisitorAnimationGraph AnimationGraph;
    public GameObject PelvisObject;
    Agent m_currentAgent;
    public void Start()
    {
        // Takes the first descendant whose name contains "Pelvis"; the result is null if there is
        // none.
        PelvisObject = transform.GetChildrenRecursive().Where(go => go.name.Contains("Pelvis")).FirstOrDefault();
    }

    public void Reset(Agent agent)
    {
        m_currentAgent = agent;
        
        // The graph is built once from the first agent's profile resources, and later Resets reuse
        // it.
        if (AnimationGraph == null)
        {
            var animator = GetComponentInChildren<Animator>();
            AnimationGraph = new VisitorAnimationGraph(animator, agent.Visitor.Profile.AnimationResources);
            AnimationGraph.PlayableGraph.Play();
        }
    }
}
