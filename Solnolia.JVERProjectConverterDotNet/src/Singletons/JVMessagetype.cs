/*
 * Classifies logger messages: errors, solutions, listed entries, check start and stop markers, and
 * similar.
 */
using System;

namespace Solnolia.JVERProjectConverterDotNet.Singletons
{
    public enum JVMessagetype
    {
        Enumerate,
        Error,
        ErrorSolution,
        Exception,
        Message,
        NewLine,
        Result,
        Start,
        StartCheck,
        Stop,
        StopCheck,
        Warning
    }
}
