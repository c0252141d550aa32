// Part of the stand-in for the Unity engine: yield instructions, coroutines, AsyncOperation and SceneManager.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal HttpCall m_call;
        public bool isDone { get { return m_call == null || m_call.done; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal string m_method;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal float m_until;
        internal int m_frame;
        internal bool m_done;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Scene holds only a name in this stub, whereas Unity's Scene also carries a handle, path,
    /// build index and load state.
    /// </summary>
    public struct Scene
    {
        public string name { get; internal set; }
        public GameObject[] GetRootGameObjects() { return PlayerLoop.s_roots.Where(g => !g.m_dontDestroy).ToArray(); }
    }

    public static class SceneManager
    {
        /// <summary>As Unity: the scene changes at the start of the next frame.</summary>
        public static void LoadScene(string sceneName) { PlayerLoop.s_pendingScene = sceneName; }
        public static Scene GetActiveScene() { return new Scene { name = PlayerLoop.s_activeScene }; }
    }
}
