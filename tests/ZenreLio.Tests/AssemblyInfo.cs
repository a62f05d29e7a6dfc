using Xunit;

// CommandLineParams and ApplicationManifest.Instance are process-wide, as in the program.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
