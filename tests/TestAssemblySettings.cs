using Xunit;

// The Karta tests each build a chest, and the chest hands its SRS registry to the static SrsGate,
// so test classes must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
