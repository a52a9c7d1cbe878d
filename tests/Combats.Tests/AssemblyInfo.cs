using Xunit;

// The engine stand-in keeps one world per process: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
