using Xunit;

// The parts keep process-wide state (static fields, environment variables, registry keys), so the test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
