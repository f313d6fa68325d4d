using Xunit;

// The program's settings, hub and time model are process-wide singletons.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
