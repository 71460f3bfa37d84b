// Stand-in for the Unity engine (UnityEngine.Assertions): Assert, checks that throw an
// AssertionException when they fail.
using System;
using System.Collections.Generic;

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage)
            : base(userMessage == null ? message : message + "\n" + userMessage)
        {
        }
    }

    public static class Assert
    {
        public static void IsTrue(bool condition, string message = null)
        {
            if (!condition)
            {
                throw new AssertionException("Assertion failure. Value was False", message);
            }
        }

        public static void IsFalse(bool condition, string message = null)
        {
            if (condition)
            {
                throw new AssertionException("Assertion failure. Value was True", message);
            }
        }

        public static void IsNull(object value, string message = null)
        {
            if (!IsNullValue(value))
            {
                throw new AssertionException("Assertion failure. Value was not Null", message);
            }
        }

        public static void IsNotNull(object value, string message = null)
        {
            if (IsNullValue(value))
            {
                throw new AssertionException("Assertion failure. Value was Null", message);
            }
        }

        public static void AreEqual<T>(T expected, T actual, string message = null)
        {
            if (!EqualityComparer<T>.Default.Equals(expected, actual))
            {
                throw new AssertionException("Assertion failure. Values are not equal.\nExpected: " + expected + " == " + actual, message);
            }
        }

        public static void AreNotEqual<T>(T expected, T actual, string message = null)
        {
            if (EqualityComparer<T>.Default.Equals(expected, actual))
            {
                throw new AssertionException("Assertion failure. Values are equal.\nExpected: " + expected + " != " + actual, message);
            }
        }

        // A destroyed engine object counts as null, as "== null" says.
        private static bool IsNullValue(object value)
        {
            return value is Object o ? o == null : value == null;
        }
    }
}
