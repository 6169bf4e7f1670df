// The game's session is global state (HostGame), so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
