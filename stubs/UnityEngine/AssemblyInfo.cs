// Stand-in for the Unity engine (UnityEngine and the Unity packages): the members that src/ calls, written
// from those callers. See README.md, "Stand-ins".
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Player")]
[assembly: InternalsVisibleTo("Snowtopia.Tests")]
