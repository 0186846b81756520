using Xunit;

// The Bindings readers and the CRC-32 codec keep process-wide state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
