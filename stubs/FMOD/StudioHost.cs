// Stand-in host of FMOD Studio (not an FMOD API): what Player and the tests read back from the silent FMOD stand-in,
// and a fresh FMOD state for a new run.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace FMOD.Studio
{
    public static class StudioHost
    {
        public static void Reset()
        {
            EventState.Reset();
        }

        // One line per live instance the game has started, in creation order: "audio PATH: state[, started N][, at
        // x y z], Parameter value...", then "audio ended: PATH xN, ..." for the started instances released since (one-shots)
        public static string Describe()
        {
            StringBuilder text = new StringBuilder();
            foreach (EventState state in EventState.All().Where(s => s.Starts > 0).OrderBy(s => s.Handle))
            {
                text.Append("audio ").Append(state.Path).Append(": ").Append(state.State.ToString().ToLowerInvariant());
                if (state.Starts > 1)
                {
                    text.Append(", started ").Append(state.Starts);
                }
                if (state.AttachedTo != null)
                {
                    UnityEngine.Vector3 position = state.AttachedTo.position;
                    text.Append(", at ").Append(Number(position.x)).Append(' ').Append(Number(position.y)).Append(' ').Append(Number(position.z));
                }
                for (int i = 0; i < state.ParameterNames.Count; i++)
                {
                    text.Append(", ").Append(state.ParameterNames[i]).Append(' ').Append(Number(state.ParameterValues[i]));
                }
                text.AppendLine();
            }
            List<KeyValuePair<string, int>> ended = EventState.AllEnded();
            if (ended.Count > 0)
            {
                text.Append("audio ended: ").AppendLine(string.Join(", ", ended.Select(e => e.Key + " x" + e.Value)));
            }
            return text.ToString();
        }

        static string Number(float value)
        {
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }
    }
}
