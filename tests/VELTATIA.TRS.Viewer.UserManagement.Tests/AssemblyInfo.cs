using Xunit;

// The database tests share one database file. xunit.runner.json runs them without an AppDomain of
// their own: under Mono, the LDAP client's thread abort on disconnect can crash the test host in one.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
