// Stand-in for the Unity engine (not the product): placeholder while the stand-in is written.
namespace UnityEngine { }
