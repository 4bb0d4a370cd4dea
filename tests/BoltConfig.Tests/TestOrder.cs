using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: TestCollectionOrderer("BoltConfig.Tests.TestOrder", "BoltConfig.Tests")]
[assembly: TestCaseOrderer("BoltConfig.Tests.TestOrder", "BoltConfig.Tests")]

namespace BoltConfig.Tests
{
	/// <summary>
	/// Runs the test classes by name and each class's tests in the order they are written. All tests of a run share
	/// the stand-in devices, whose values some tests change; xunit's own order follows the checkout's path, so a
	/// clone elsewhere would run them in another order.
	/// </summary>
	public sealed class TestOrder : ITestCollectionOrderer, ITestCaseOrderer
	{
		public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
		{
			// Ordinal keeps the order the same under every culture.
			return testCollections.OrderBy(collection => collection.DisplayName, System.StringComparer.Ordinal);
		}

		public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
		{
			// Method tokens rise in declaration order, so a class's tests run top to bottom.
			return testCases.OrderBy(test => ((IReflectionMethodInfo)test.TestMethod.Method).MethodInfo.MetadataToken);
		}
	}
}
