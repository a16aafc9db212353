// The stand-in engine is one per process: tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
