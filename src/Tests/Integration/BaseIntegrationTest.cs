/*
 * Base for frame-driven integration tests: a three-step state machine advanced in Update. Start
 * enters Prepare and calls Prepare(). Each frame polls IsPreparationFinished until it moves to
 * Process and calls StartTest once. It then polls IsTestFinished until it moves to Done and calls
 * FinishTest once, which reports pass or fail with the reason from HasTestSucceeded. Subclasses
 * overriding Start or Update must call the base versions, or the steps never advance.
 */
using UnityEngine;

namespace Tests.Integration
{
    public abstract class BaseIntegrationTest : MonoBehaviour
    {
        /// <summary>
        /// Only this class sets Process, so subclasses can read the current step but cannot skip
        /// one.
        /// </summary>
        protected ServiceTestSteps Process { get; private set; }

        protected virtual void Start()
        {
            this.Process = ServiceTestSteps.Prepare;
            this.Prepare();
        }

        protected virtual void Update()
        {
            switch (Process)
            {
                case ServiceTestSteps.Prepare:
                    if (IsPreparationFinished())
                    {
                        Process = ServiceTestSteps.Process;
                        StartTest();
                    }
                    break;
                case ServiceTestSteps.Process:
                    if (IsTestFinished())
                    {
                        Process = ServiceTestSteps.Done;
                        this.FinishTest();
                    }
                    break;

                // Done, or any other value, leaves the test idle, so FinishTest cannot run twice.
                default:
                    // Do nothing as test isn't running
                    break;
            }
        }

        protected abstract void Prepare();
        protected abstract bool IsPreparationFinished();
        protected abstract void StartTest();
        protected abstract bool IsTestFinished();
        protected abstract bool HasTestSucceeded(out string reason);

        protected virtual void FinishTest()
        {
            string reason;
            if (this.HasTestSucceeded(out reason))
            {
                IntegrationTest.Pass();
            }
            else
            {
                IntegrationTest.Fail(reason);
            }
        }
    }
}
