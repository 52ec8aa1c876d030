using Xunit;

// The scenes share one engine, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
