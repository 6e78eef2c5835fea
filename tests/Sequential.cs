// The parts' tests share the CAD host stand-in's static state (open drawings, the active one, queued input), so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
