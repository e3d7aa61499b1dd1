// ElementPaymentPage hands card results to the last page made through a static, so the tests
// that render it run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
