using Xunit;

// The managers are static singletons and the engine loop is shared, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
