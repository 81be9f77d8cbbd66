/*
 * Steps the engine host in fixed 1/30 s frames, with test parallelization turned off so that tests
 * run one at a time.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Hunter.Tests
{
    static class Engine
    {
        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) EngineHost.Step(1f / 30f);
        }
    }
}
