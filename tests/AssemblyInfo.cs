using Xunit;

// The engine stand-in is one process-wide player loop, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
