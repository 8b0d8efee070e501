// Several tests set the process's working directory, under which the program keeps its files, so
// the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
