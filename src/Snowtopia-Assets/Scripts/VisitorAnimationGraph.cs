/*
 * Builds a playable graph with one mixer per animation state, all feeding a top-level state mixer
 * bound to the animator. Plain states wrap a single clip at full weight, while the skiing blend
 * group mixes several clips whose weights come from influence curves. SetState only records the
 * current state. UpdateWeights then sets that state's input on the state mixer to 1 and every
 * other input to 0, and recomputes blend-group weights from the animation parameters. The states
 * must be created before the state mixer, because its input count comes from the state list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Playables;

public class VisitorAnimationGraph
{
    public AnimStatePlayable Idle;
    public BlendGroupPlayable Skiing;
    public AnimStatePlayable Sitting;
    public AnimStatePlayable Walking;
    public AnimStatePlayable Falling;
    public AnimStatePlayable GettingUp;

    public PlayableGraph PlayableGraph;

    AnimationMixerPlayable m_stateMixer;

    /// <summary>
    /// The order in which states are registered sets each state's input index on the state mixer.
    /// </summary>
    List<IGraphStateRoot> m_animStates;
    List<BlendGroupPlayable> m_blendGroups;
    
    IGraphStateRoot m_currentstate;

    public interface IGraphStateRoot
    {
        AnimationMixerPlayable Mixer { get; set; }
    }

    public class AnimStatePlayable : IGraphStateRoot
    {
        public AnimationMixerPlayable Mixer { get; set; }
        public AnimationClipPlayable AnimationClipPlayable;
    }

    public class BlendGroupPlayable : IGraphStateRoot
    {
        public VisitorAnimation[] AnimationClips;
        public AnimationMixerPlayable Mixer { get; set; }
    }

    /// <summary>
    /// The graph is not started here; the controller calls Play after construction.
    /// </summary>
    public VisitorAnimationGraph(Animator animator, VisitorAnimationResources resources)
    {
        PlayableGraph = PlayableGraph.Create("VisitorAnimationGraph");
        PlayableGraph.SetTimeUpdateMode(DirectorUpdateMode.GameTime);
        m_animStates = new List<IGraphStateRoot>();
        m_blendGroups = new List<BlendGroupPlayable>();

        Idle = CreateAnimState(resources.SittingPose);
        Skiing = CreateBlendGroup(resources.SkiingAnimations);

        resources.WalkingClip.wrapMode = WrapMode.Once;
        Sitting = CreateAnimState(resources.SittingPose);

        resources.WalkingClip.wrapMode = WrapMode.Loop;
        Walking = CreateAnimState(resources.WalkingClip);

        resources.FallingClip.wrapMode = WrapMode.Once;
        Falling = CreateAnimState(resources.FallingClip);

        resources.GettingUpClip.wrapMode = WrapMode.Once;
        GettingUp = CreateAnimState(resources.GettingUpClip);

        // Inputs follow creation order: Idle 0, Skiing 1, Sitting 2, Walking 3, Falling 4,
        // GettingUp 5.
        m_stateMixer = AnimationMixerPlayable.Create(PlayableGraph, m_animStates.Count);
        for (int i = 0; i < m_animStates.Count; i++)
        {
            m_stateMixer.ConnectInput(i, m_animStates[i].Mixer, 0);
        }

        var playableOutput = AnimationPlayableOutput.Create(PlayableGraph, "Animation", animator);
        playableOutput.SetSourcePlayable(m_stateMixer);

        // Until the first SetState call, UpdateWeights gives Idle full weight.
        m_currentstate = Idle;
    }

    private BlendGroupPlayable CreateBlendGroup(VisitorAnimation[] animations)
    {
        var rootMixer = new BlendGroupPlayable();
        
        rootMixer.AnimationClips = animations;
        // The final true requests normalised input weights for the blend mixer.
        rootMixer.Mixer = AnimationMixerPlayable.Create(PlayableGraph, animations.Length, true);
        for (int i = 0; i < rootMixer.AnimationClips.Length; i++)
        {
            var anim = animations[i].animation;
            var animPlayable = AnimationClipPlayable.Create(PlayableGraph, anim);
            rootMixer.Mixer.ConnectInput(i, animPlayable, 0);
        }

        m_blendGroups.Add(rootMixer);
        m_animStates.Add(rootMixer);

        return rootMixer;
    }

    private AnimStatePlayable CreateAnimState()
    {
        var animState = new AnimStatePlayable();
        animState.Mixer = AnimationMixerPlayable.Create(PlayableGraph, 0);
        m_animStates.Add(animState);
        return animState;
    }

    private AnimStatePlayable CreateAnimState(AnimationClip clip)
    {
        AnimationClipPlayable anim = AnimationClipPlayable.Create(PlayableGraph, clip);
        var animState = new AnimStatePlayable();
        animState.Mixer = AnimationMixerPlayable.Create(PlayableGraph, 1);
        // Input 0 gets weight 1 here and UpdateWeights never changes it, so the state's output is
        // the clip itself.
        animState.Mixer.ConnectInput(0, anim, 0);
        animState.Mixer.SetInputWeight(0, 1);
        m_animStates.Add(animState);
        // Kept so that states such as falling and getting up can rewind and time the clip.
        animState.AnimationClipPlayable = anim;
        return animState;
    }

    public void SetState(IGraphStateRoot state)
    {
        // Takes effect on the next UpdateWeights call; nothing is rewound here.
        m_currentstate = state;
    }

    public void SetStateIdle()
    {
        SetState(Idle);
    }

    public void SetStateSkiing()
    {
        SetState(Skiing);
    }

    public void SetStateSitting()
    {
        SetState(Sitting);
    }

    public void SetStateWalking()
    {
        SetState(Walking);
    }

    public void UpdateWeights(float deltaTime, Dictionary<EVisitorAnimationParam, VisitorAnimationParam> parameters)
    {
        foreach (var blendGroup in m_blendGroups)
        {
            for (int i = 0; i < blendGroup.AnimationClips.Length; i++)
            {
                var influences = blendGroup.AnimationClips[i].influences;
                // Product of all influence curves for this clip: curve values 0.5 and 0.8 give
                // 0.4, and a clip with no influences stays at 1. Each influence's param must be
                // present in the dictionary, or the lookup throws.
                float weight = 1f;
                for (int j = 0; j < influences.Length; j++)
                {
                    var p = parameters[influences[j].param];
                    float val = p.definition.GetValueNormalized(p.value);
                    weight *= influences[j].curve.Evaluate(val);
                }

                blendGroup.Mixer.SetInputWeight(i, weight);
            }
        }

        for (int i = 0; i < m_animStates.Count; i++)
        {
            // Compares by reference and switches weights outright, with no crossfade between
            // states.
            if (m_currentstate == m_animStates[i])
            {
                m_stateMixer.SetInputWeight(i, 1);
            }
            else
            {
                m_stateMixer.SetInputWeight(i, 0);
            }
        }
    }
}
