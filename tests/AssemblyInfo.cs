// The engine stand-in's player loop is one per process: tests take turns.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
