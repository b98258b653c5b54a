using Xunit;

// The logger, the configuration and the SecureSend stand-in are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
