using Xunit;

// The game keeps static state: its tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
