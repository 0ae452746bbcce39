// Stand-in for UnityEngine.Playables (Unity engine): playable graphs keep time, weights and connections; nothing is animated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Playables
{
    public enum DirectorUpdateMode
    {
        DSPClock,
        GameTime,
        UnscaledGameTime,
        Manual
    }

    public enum PlayState
    {
        Paused,
        Playing
    }

    internal sealed class PlayableNode
    {
        public GraphData Graph;
        public double Time;
        public double Speed = 1.0;
        public PlayState State = PlayState.Playing;
        public readonly List<PlayableNode> Inputs = new List<PlayableNode>();
        public readonly List<float> Weights = new List<float>();
        public object Payload;

        public void SetInputCount(int count)
        {
            while (Inputs.Count < count)
            {
                Inputs.Add(null);
                Weights.Add(0f);
            }
        }
    }

    internal sealed class GraphData
    {
        public static readonly List<GraphData> Playing = new List<GraphData>();
        public string Name;
        public DirectorUpdateMode Mode = DirectorUpdateMode.GameTime;
        public readonly List<PlayableNode> Nodes = new List<PlayableNode>();
        public readonly List<OutputData> Outputs = new List<OutputData>();
        public bool IsPlaying;

        public void Advance(double dt)
        {
            foreach (PlayableNode n in Nodes)
            {
                if (n.State != PlayState.Playing)
                {
                    continue;
                }
                n.Time += dt * n.Speed;
            }
        }

        // The clips that the playing graphs blend in with a weight, each with the number of graphs playing it; only the
        // graphs whose Animator's GameObject is active in the scene, as a renderer would draw them
        internal static SortedDictionary<string, int> ClipsPlaying()
        {
            SortedDictionary<string, int> clips = new SortedDictionary<string, int>();
            foreach (GraphData g in Playing.Where(g => g.Outputs.Any(o => o.Target is Component c && c != null && c.gameObject.activeInHierarchy)))
            {
                foreach (PlayableNode root in g.Nodes.Where(n => !g.Nodes.Any(m => m.Inputs.Contains(n))))
                {
                    Weigh(root, 1f, clips);
                }
            }
            return clips;
        }

        static void Weigh(PlayableNode node, float weight, SortedDictionary<string, int> clips)
        {
            if (node.Payload is Object clip && weight > 0f)
            {
                clips[clip.name] = clips.GetValueOrDefault(clip.name) + 1;
            }
            for (int i = 0; i < node.Inputs.Count; i++)
            {
                if (node.Inputs[i] != null)
                {
                    Weigh(node.Inputs[i], weight * node.Weights[i], clips);
                }
            }
        }
    }

    public interface IPlayable
    {
        PlayableHandle GetHandle();
    }

    public interface IPlayableOutput
    {
        PlayableOutputHandle GetHandle();
    }

    public struct PlayableHandle
    {
        internal PlayableNode m_node;

        internal PlayableHandle(PlayableNode node) { m_node = node; }
    }

    public struct PlayableOutputHandle
    {
        internal OutputData m_output;

        internal PlayableOutputHandle(OutputData output) { m_output = output; }
    }

    internal sealed class OutputData
    {
        public string Name;
        public PlayableNode Source;
        public Object Target;
    }

    public struct PlayableGraph
    {
        internal GraphData m_data;

        public static PlayableGraph Create(string name) => new PlayableGraph { m_data = new GraphData { Name = name } };

        internal PlayableHandle CreateNode(int inputCount, object payload)
        {
            PlayableNode node = new PlayableNode { Graph = m_data, Payload = payload };
            node.SetInputCount(inputCount);
            m_data.Nodes.Add(node);
            return new PlayableHandle(node);
        }

        public void SetTimeUpdateMode(DirectorUpdateMode value) => m_data.Mode = value;

        /// <summary>
        /// Only adds the graph to the list that UpdateAll steps; Unity would also evaluate the
        /// graph's outputs each frame.
        /// </summary>
        public void Play()
        {
            if (!m_data.IsPlaying)
            {
                m_data.IsPlaying = true;
                GraphData.Playing.Add(m_data);
            }
        }

        public void Stop()
        {
            m_data.IsPlaying = false;
            GraphData.Playing.Remove(m_data);
        }

        public void Destroy()
        {
            if (m_data != null)
            {
                Stop();
                m_data.Nodes.Clear();
            }
        }

        internal static void UpdateAll()
        {
            foreach (GraphData g in GraphData.Playing.ToArray())
            {
                if (g.Mode == DirectorUpdateMode.GameTime)
                {
                    g.Advance(Time.deltaTime);
                }
                else if (g.Mode == DirectorUpdateMode.UnscaledGameTime || g.Mode == DirectorUpdateMode.DSPClock)
                {
                    // DSPClock advances by the unscaled frame time here, whereas Unity drives it
                    // from the audio DSP clock.
                    g.Advance(Time.unscaledDeltaTime);
                }
            }
        }

        internal static void Reset() => GraphData.Playing.Clear();
    }

    public static class PlayableExtensions
    {
        static PlayableNode Node<U>(U playable) where U : struct, IPlayable => playable.GetHandle().m_node;

        public static void Destroy<U>(this U playable) where U : struct, IPlayable => Node(playable).Graph.Nodes.Remove(Node(playable));
        public static void SetTime<U>(this U playable, double value) where U : struct, IPlayable => Node(playable).Time = value;
        public static double GetTime<U>(this U playable) where U : struct, IPlayable => Node(playable).Time;
        public static void Play<U>(this U playable) where U : struct, IPlayable => Node(playable).State = PlayState.Playing;
        public static void SetInputWeight<U>(this U playable, int inputIndex, float weight) where U : struct, IPlayable => Node(playable).Weights[inputIndex] = weight;
        public static float GetInputWeight<U>(this U playable, int inputIndex) where U : struct, IPlayable => Node(playable).Weights[inputIndex];

        public static void ConnectInput<U, V>(this U playable, int inputIndex, V sourcePlayable, int sourceOutputIndex) where U : struct, IPlayable where V : struct, IPlayable
        {
            PlayableNode n = Node(playable);
            n.SetInputCount(inputIndex + 1);
            n.Inputs[inputIndex] = Node(sourcePlayable);
        }
    }

    public static class PlayableOutputExtensions
    {
        public static void SetSourcePlayable<U, V>(this U output, V value) where U : struct, IPlayableOutput where V : struct, IPlayable
        {
            output.GetHandle().m_output.Source = value.GetHandle().m_node;
        }
    }
}
