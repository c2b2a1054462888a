// Stand-ins for the engine plug-ins: written under the issue for the library stand-ins.
namespace DG.Tweening { }
