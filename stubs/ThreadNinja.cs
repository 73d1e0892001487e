// Stand-in for the CielaSpike Thread Ninja plug-in: runs a coroutine's body on a worker thread
// while the starting MonoBehaviour waits for it on the main thread.
using System.Collections;
using System.Threading;
using UnityEngine;

namespace CielaSpike
{
    public enum TaskState { Init, Running, Done, Cancelled }

    public class Task : IEnumerator
    {
        private readonly IEnumerator routine;
        private volatile TaskState state = TaskState.Init;

        internal Task(IEnumerator routine) { this.routine = routine; }

        public TaskState State { get { return state; } }
        public void Cancel() { if (state != TaskState.Done) state = TaskState.Cancelled; }

        internal void Run()
        {
            state = TaskState.Running;
            new Thread(() =>
            {
                // Each step runs on this thread, whatever the routine yields; Thread Ninja resumes
                // on the main thread after a yield of Ninja.JumpToUnity.
                while (state == TaskState.Running && routine.MoveNext()) { }
                if (state == TaskState.Running) state = TaskState.Done;
            }) { IsBackground = true }.Start();
        }

        public object Current { get { return null; } }
        public bool MoveNext() { return state == TaskState.Running || state == TaskState.Init; }
        public void Reset() { }
    }

    public static class ThreadNinjaMonoBehaviourExtensions
    {
        public static Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine, out Task task)
        {
            task = new Task(routine);
            task.Run();
            return behaviour.StartCoroutine(task);
        }
    }
}
