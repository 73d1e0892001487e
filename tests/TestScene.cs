using System;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Evtelio.Tests
{
    /// <summary>
    /// Builds the scene a test needs, as Unity would, and runs the engine stand-in's frames.
    /// </summary>
    public static class TestScene
    {
        /// <summary>
        /// A new empty scene: every GameObject of the last test is destroyed.
        /// </summary>
        public static void Clear()
        {
            // The app's threads (a download's completion) report on the thread pool, as in the
            // start, not through the test runner's context.
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
            Engine.Reset();
            IntegrationTest.Reset();
        }

        public static T Create<T>(string name = null) where T : Component
        {
            return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
        }

        /// <summary>
        /// Sets a serialized field as the editor would.
        /// </summary>
        public static void SetField(object target, string name, object value)
        {
            Field(target, name).SetValue(target, value);
        }

        public static T GetField<T>(object target, string name)
        {
            return (T)Field(target, name).GetValue(target);
        }

        private static FieldInfo Field(object target, string name)
        {
            var field = Evtelio.Start.AppScene.Field(target.GetType(), name);
            if (field == null) throw new ArgumentException(target.GetType().Name + " has no field " + name);
            return field;
        }

        /// <summary>
        /// Steps frames until the condition holds; fails when it does not within the given seconds
        /// of game time.
        /// </summary>
        public static void RunUntil(Func<bool> condition, float seconds = 30f)
        {
            // Each frame also gives a thread (a download) a moment, as a device's frame would.
            Assert.True(Engine.Run(() => { System.Threading.Thread.Sleep(10); return condition(); }, (int)(seconds / Time.deltaTime)), "condition not reached within " + seconds + " s");
        }

        /// <summary>
        /// Adds a src/Tests component, lets the caller set its editor fields and steps frames
        /// until it reports Pass or Fail (or its Timeout attribute runs out).
        /// </summary>
        public static void RunIntegrationTest<T>(Action<T> setup = null) where T : MonoBehaviour
        {
            var test = Create<T>();
            if (setup != null) setup(test);
            var timeout = typeof(T).GetCustomAttribute<IntegrationTest.TimeoutAttribute>();
            Engine.Run(() => IntegrationTest.Passed != null, (int)((timeout != null ? timeout.Seconds : 30f) / Time.deltaTime));
            Assert.True(IntegrationTest.Passed == true, typeof(T).Name + ": " + (IntegrationTest.FailReason ?? "no result"));
        }
    }
}
