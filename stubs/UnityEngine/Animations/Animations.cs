// Stand-in for UnityEngine.Animations playables (Unity engine): mixer, clip and output playables keeping graph state.
using UnityEngine.Playables;

namespace UnityEngine.Animations
{
    public struct AnimationMixerPlayable : IPlayable
    {
        readonly PlayableHandle m_handle;

        AnimationMixerPlayable(PlayableHandle handle) { m_handle = handle; }
        public static AnimationMixerPlayable Null => default;
        public PlayableHandle GetHandle() => m_handle;

        public static AnimationMixerPlayable Create(PlayableGraph graph, int inputCount = 0, bool normalizeWeights = false)
        {
            return new AnimationMixerPlayable(graph.CreateNode(inputCount, normalizeWeights));
        }
    }

    public struct AnimationClipPlayable : IPlayable
    {
        readonly PlayableHandle m_handle;

        AnimationClipPlayable(PlayableHandle handle) { m_handle = handle; }
        public PlayableHandle GetHandle() => m_handle;

        /// <summary>
        /// In this stub the clip is only kept with the node for GetAnimationClip and nothing
        /// samples it, unlike Unity, whose clip playable animates the Animator of the output.
        /// </summary>
        public static AnimationClipPlayable Create(PlayableGraph graph, AnimationClip clip)
        {
            return new AnimationClipPlayable(graph.CreateNode(0, clip));
        }

        public AnimationClip GetAnimationClip() => (AnimationClip)m_handle.m_node.Payload;
    }

    public struct AnimationPlayableOutput : IPlayableOutput
    {
        readonly PlayableOutputHandle m_handle;

        AnimationPlayableOutput(PlayableOutputHandle handle) { m_handle = handle; }
        public PlayableOutputHandle GetHandle() => m_handle;

        public static AnimationPlayableOutput Create(PlayableGraph graph, string name, Animator target)
        {
            OutputData output = new OutputData { Name = name, Target = target };
            graph.m_data.Outputs.Add(output);
            return new AnimationPlayableOutput(new PlayableOutputHandle(output));
        }
    }
}
