/*
 * Discovers test cases by reflection: public methods carrying TestAttribute in classes marked with
 * TestSuitAttribute. These are taken first from the running assembly and then from an optional
 * TradingAPIFunctionalTests.dll beside it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TradingAPITestRunner
{
    class TestStorage
    {
        private static TestAttribute GetTestAttributeOrNull(MethodInfo method)
        {
            return (TestAttribute)method.GetCustomAttributes(typeof(TestAttribute), false).
                    FirstOrDefault();
        }

        /// <summary>
        /// The test attribute must sit on the method itself, while the suit attribute may be
        /// inherited by the declaring class from a base class.
        /// </summary>
        static bool IsMethodEligible(MethodInfo Method)
        {
            if (GetTestAttributeOrNull(Method) == null)
                return false;

            if ((TestSuitAttribute)Method.DeclaringType.GetCustomAttributes(typeof(TestSuitAttribute), true).FirstOrDefault() == null)
                return false;

            return true;
        }

        static IEnumerable<TestCase> EnumerateTestCases(IEnumerable<Type> Types)
        {
            // GetMethods lists only public methods, inherited ones included, so a public test
            // method of a suit base class is yielded once per listed type that exposes it.
            return Types.SelectMany(Type => Type.GetMethods()).Where(IsMethodEligible).
                    Select(Method => new TestCase(Method, GetTestAttributeOrNull(Method)));
        }

        static IEnumerable<TestCase> EnumeratePluggableTestCases()
        {
            Assembly testAssembly;

            try
            {
                testAssembly = Assembly.LoadFile(Path.Combine(
                        Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                        "TradingAPIFunctionalTests.dll"));
            }
            catch (Exception)
            {
                // Any load failure, such as a missing file, yields no pluggable tests. GetTypes
                // below is outside the try, so its errors still propagate.
                return new TestCase[] { };
            }

            return EnumerateTestCases(testAssembly.GetTypes());
        }

        static IEnumerable<TestCase> EnumerateBuiltinTestCases()
        {
            return EnumerateTestCases(Assembly.GetCallingAssembly().GetTypes());
        }

        public static IEnumerable<TestCase> EnumerateTestCases()
        {
            List<TestCase> result = new List<TestCase>();
            result.AddRange(EnumerateBuiltinTestCases());
            result.AddRange(EnumeratePluggableTestCases());
            return result;
        }
    }
}
