using Xunit;

// The host keeps a loaded plug-in's supported order types process-wide, as the program (one plug-in
// a process) expects: the plug-ins' tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
