// Stand-in for UnityEngine.AsyncOperation (Unity can't run here): progress, isDone and allowSceneActivation of a scene load, advanced by the frames.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string m_Scene;
        internal float m_Progress;
        internal bool m_Done;
        internal int m_FramesWaited;

        public bool isDone { get { return m_Done; } }
        public float progress { get { return m_Progress; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            m_Progress = 1f;
            m_Done = true;
            if (completed != null)
                completed(this);
        }
    }
}
