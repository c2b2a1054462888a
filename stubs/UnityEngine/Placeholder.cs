// Stand-in for the Unity engine: written under the issue for the engine stand-in.
namespace UnityEngine { }
