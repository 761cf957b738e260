// Mono's WinForms, the registry and the serial stand-ins are per process: the test classes run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
