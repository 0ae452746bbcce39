// Stand-in for the DORBEDEX framework's module interface (studio code, absent).
using System;
using System.Collections.Generic;

namespace DORBEDEX.Unity.Framework
{
    // A part of the game that the framework starts when a scene that lists it is loaded, updates each frame,
    // and ends when the scene changes to one that doesn't list it.
    public interface IModule
    {
        // Scenes the module needs loaded beside the main scene.
        IEnumerable<string> Scenes { get; }
        // The static holders the module fills.
        IEnumerable<Type> Targets { get; }
        void Start();
        void Update();
        void End();
    }
}
