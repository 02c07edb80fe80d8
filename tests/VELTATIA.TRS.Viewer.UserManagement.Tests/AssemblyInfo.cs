using Xunit;

// The database tests share one database file.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
