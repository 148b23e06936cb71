using System;
using System.IO;
using ReferenceTable;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// The rules of the game's own engine-level code (singletons, coroutines, the table reader),
    /// run through the engine stand-in's frame loop.
    /// </summary>
    public class EngineTests : IDisposable
    {
        public EngineTests()
        {
            // xUnit builds a new instance for every test and disposes it afterwards, so this
            // resets before each test and Dispose resets after it.
            Engine.Reset();
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        [Fact]
        public void MonoSingletonKeepsTheFirstInstanceAndDestroysALaterOne()
        {
            LocalVersionChecker first = new GameObject("first").AddComponent<LocalVersionChecker>();
            GameObject second = new GameObject("second");
            // The singleton check runs during this AddComponent, and the test expects the whole
            // second GameObject to be destroyed, which shows up as second comparing equal to null.
            second.AddComponent<LocalVersionChecker>();

            Assert.Same(first, LocalVersionChecker.Instance);
            Assert.True(second == null);
            Assert.False(first == null);
        }

        [Fact]
        public void QuitWaitsItsDelayOverFramesBeforeQuitting()
        {
            new GameObject("quit").AddComponent<Quit>();

            Engine.Step(5);
            Assert.False(Engine.quitRequested);

            // Converts the delay to frames at 60 per second, cut down to a whole number, plus two
            // frames of slack; a delay of 1.5 would give 90 + 2 = 92 frames.
            Engine.Step((int)(Quit.quitDelayTime * 60) + 2);
            Assert.True(Engine.quitRequested);
        }

        [Fact]
        public void ReferenceManagerTurnsPackedTableTextIntoRows()
        {
            string folder = Path.Combine(Path.GetTempPath(), "reftest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // The test expects ## to separate rows and ; to separate a key from its value,
                // giving two rows with keys MaxLevel and StartCoin.
                File.WriteAllText(Path.Combine(folder, "RefCommonConfig.ref"), "MaxLevel;30##StartCoin;500");
                string refs = Path.Combine(folder, "tables.refs");
                // The archive is written inside the same folder, so the Directory.Delete in
                // finally removes it together with the source file.
                Assert.True(CFileCompressor.CompressFiles(folder, refs));

                Assert.True(CReferenceManager.Instance.Load(refs));

                Assert.Equal(2, CReferenceManager.Instance.GetRefCommonConfigs().Count);
                Assert.Equal("500", CReferenceManager.Instance.FindRefCommonConfig("StartCoin").Value);
                Assert.Null(CReferenceManager.Instance.FindRefCommonConfig("Missing"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ReferenceManagerRejectsAFileThatIsNotRefs()
        {
            // No file of this name is created, so the test shows only that Load returns false for
            // a name without the .refs extension.
            Assert.False(CReferenceManager.Instance.Load("tables.zip"));
        }
    }
}
