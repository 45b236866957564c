/*
 * Turns an exception and its chain of inner exceptions into one multi-line text report, with each
 * nested exception indented four more spaces than its parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SmartDeviceCommunicator.Domain
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// level limits how many inner exceptions are included. At -1 there is no limit, at 0 the
        /// report stops at this exception, and at 2 it includes two inner levels, because --level
        /// passes the reduced value to the recursive call.
        /// </summary>
        public static string GetFullExceptionMessage(this Exception e, int level = -1, bool addType = true, bool addSource = true, bool addStackTrace = true, string indent = "")
        {
            var messagetext = (addType ? e.GetType().ToString() : "Exception") + ": " + e.Message;
            var sourcetext = addSource ? "\r\nSource: " + e.Source : string.Empty;
            var stacktrace = addStackTrace ? "\r\nStack trace: \r\n" + e.StackTrace : string.Empty;

            var innerexceptiontext = string.Empty;
            if (e.InnerException != null && level != 0)
                innerexceptiontext = "\n\r\nInner Exception: \r\n" + e.InnerException.GetFullExceptionMessage(--level, addType, addSource, addStackTrace, indent:"    ");

            // The inner text has already been indented by its own call and is indented again here,
            // so each nesting level adds four spaces.
            return (messagetext + sourcetext + stacktrace + innerexceptiontext).ToLines().Indent(indent).AsString();
        }

        private static IEnumerable<string> ToLines(this string text)
        {
            var splitter = Environment.NewLine;
            return text.Split(new[] { splitter }, StringSplitOptions.None);
        }

        private static IEnumerable<string> Indent(this IEnumerable<string> lines, string spaces)
        {
            foreach (var line in lines)
                yield return spaces + line;
        }

        private static string AsString(this IEnumerable<string> lines)
        {
            // A newline follows every line, including the last, so the report always ends with a
            // newline.
            return lines.Aggregate(string.Empty, (current, line) => current + line + Environment.NewLine);
        }
    }
}
