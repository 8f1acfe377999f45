/*
 * Assertion and waiting helpers shared by all test actions through two static slots, TestConfig
 * and Connection. Ensure polls a predicate with Utils.WaitCondition while pumping host messages,
 * so it needs a loaded plug-in. The Is* and Expect* helpers check at once and fail by throwing
 * ConditionFailedException. Cleanup tears the connection down and empties its slot.
 */
using System;
using System.Linq;
using System.Threading;
using System.Diagnostics;

using MiroZa.quaviRel.Trading.Exceptions;
using Exception = System.Exception;

namespace TradingAPITestRunner
{
    public class BaseTestAction
    {
        public static ITestConfig TestConfig { get; set; }
        public static Connection Connection { get; set; }
        public static void Cleanup()
        {
            try
            {
                if (Connection != null)
                    Connection.DestroyInstance();
            }
            catch (Exception exception)
            {
                Trace.TraceInformation("BaseTestAction.Cleanup call failed with error: {0}", exception.ToString());
            }
            finally
            {
                // Runs even when DestroyInstance throws, so a failed teardown still leaves
                // Connection null and the next load starts from nothing.
                Connection = null;
            }
        }
        
        public static void Ensure(Func<bool> Predicate, string Description)
        {
            // Connection itself must already be set. TestConfig.Timeout counts seconds and is
            // turned into milliseconds below, and the pump action replaces WaitCondition's default
            // sleep, so checks run back to back.
            if (Connection.Plugin == null)
                throw new InvalidOperationException("Plug-in is not initialized. Make sure that Connection.LoadPlugin() method has been called properly.");            

            // The test's thread has no message loop: the messages a plug-in posts to it are handled here too.
            Utils.WaitCondition(TestConfig.Timeout * 1000, Predicate, 
                    () => { Connection.Host.PumpMessages(); System.Windows.Forms.Application.DoEvents(); }, Description);
        }

        public static void IsTrue(bool Condition, string Description)
        {
            if (!Condition)
                throw new ConditionFailedException(Description);
        }

        public static void IsFalse(bool Condition, string Description)
        {
            if (Condition)
                throw new ConditionFailedException(Description);
        }

        /// <summary>
        /// Both null match and one null fails. Differing runtime types never match, so a boxed int
        /// 5 against a long 5 fails.
        /// </summary>
        static bool AreObjectsEqual(object Actual, object Expected)
        {
            if (Actual == null && Expected == null)
                return true;

            if (Actual == null || Expected == null)
                return false;

            if (Actual.GetType() != Expected.GetType())
                return false;
            
            if (Actual is DateTime)
            {
                DateTime a = (DateTime)Actual;
                DateTime e = (DateTime)Expected;
                // Values match to the whole second, ignoring milliseconds, ticks and Kind, so
                // 12:00:00.100 and 12:00:00.900 are equal.
                return a.Year == e.Year && a.Month == e.Month && a.Day == e.Day && a.Hour == e.Hour && a.Minute == e.Minute && a.Second == e.Second;
            }
            else if (Actual is double)
            {
                double a = (double)Actual;
                double e = (double)Expected;
                // Relative tolerance of 1e-9. 1.0 and 1.0000000005 differ by 5e-10, within 1e-9 ×
                // 1.0, so they match. 0 and 1e-12 do not, since the bound is only 1e-21. The exact
                // check first lets equal infinities match, whose difference would be NaN.
                return a == e || Math.Abs(a - e) <= 1e-9 * Math.Max(Math.Abs(a), Math.Abs(e));
            }
            else
            {
                return object.Equals(Actual, Expected);
            }
        }

        public static void IsEqual<T>(T Actual, T Expected, string Name)
        {
            if (!AreObjectsEqual(Actual, Expected))
                throw new ConditionFailedException(
                        string.Format("{0} value differs from what was expected. Actual value '{1}', expected value '{2}'.",
                                Name, Actual, Expected));
        }

        public static void ExpectException<TException>(Action Action) where TException : Exception
        {
            ExpectException<TException>(Action, (TException E) => true);
        }

        public static void ExpectException<TException>(Action Action, Func<TException, bool> ExceptionHandler) where TException : Exception
        {
            try
            {
                Action();
            }
            catch (Exception exception)
            {
                // A matching type that the handler rejects is reported with the same message as a
                // wrong type.
                if ((exception is TException) && ExceptionHandler((TException)exception))
                    return;
                throw new ConditionFailedException(string.Format("Action was expected to raise an exception of type {0}, but exception of type {1} occurred instead.",
                            typeof(TException).FullName, exception.GetType().FullName));
            }

            // Kept after the try/catch: thrown inside the try, this failure would be caught by the
            // catch-all and reported as a wrong exception type.
            throw new ConditionFailedException(string.Format("Action was expected to raise an exception of type {0}, but no exception occurred.", typeof(TException).FullName));
        }

        public static void ExpectObjectFieldValidationException(string Field, Action Action)
        {
            ExpectException<ObjectFieldValidationException>(
                    Action, Exception => Exception.Field == Field);
        }

        public static void ExpectObjectFieldValidationException(Type ObjectType, string Field, Action Action)
        {
            ExpectException<ObjectFieldValidationException>(
                    Action, Exception => Exception.ObjectType == ObjectType && Exception.Field == Field);
        }
    }
}
