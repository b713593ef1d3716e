using Xunit;

// The channel tests share port 8346 and EncryptHelper is one instance.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
