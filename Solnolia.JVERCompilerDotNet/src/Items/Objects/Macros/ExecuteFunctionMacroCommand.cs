/*
 * Rewrites the second parameter of an ExecuteFunction macro command so that each name captured as
 * local.<name> by the pattern is replaced by its numeric RID. Tag and quoted names are matched but
 * left as written. It runs as the subclass step of MacroCommand compilation and works directly on
 * the inherited ListParam.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Solnolia.JVERCompilerDotNet.Singletons;


namespace Solnolia.JVERCompilerDotNet.Items.Objects.Macros
{
    public class ExecuteFunctionMacroCommand : MacroCommand
    {
        public const string CommandName = "ExecuteFunction";

        /// <summary>
        /// Returns a new, empty instance; none of this object's parameters or parent is carried
        /// over.
        /// </summary>
        public override object Clone()
        {
            return new ExecuteFunctionMacroCommand();
        }

        public override bool DoMacroCommandSpecificCompile()
        {
            // Only the two-parameter form is handled; any other count, or an empty second
            // parameter, reports failure without changing anything.
            if (ListParam.Count != 2)
            {
                return false;
            }
            var parameter = ListParam[1].Value;
            if (String.IsNullOrEmpty(parameter))
            {
                return false;
            }

            var matchCollection = LocalOrTagReplacer.Matches(parameter);
            var builder = new StringBuilder(parameter);
            int nOffset = 0;

            bool replaced = false;
            // One match can hold several "local.x : a b" segments because the outer group repeats,
            // so each segment's name is a separate capture of the Locals group.
            foreach (Match match in matchCollection)
            {
                if (!match.Success)
                {
                    continue;
                }

                var localGroup = match.Groups["Locals"];
                if (!localGroup.Success)
                {
                    continue;
                }
                foreach (Capture capture in localGroup.Captures)
                {
                    if (String.IsNullOrEmpty(capture.Value))
                    {
                        throw new ApplicationException("Cannot convert local variable to RID, param is null or empty!");
                    }
                    replaced = true;

                    // Names are lowercased before lookup; a RID of zero or less aborts compilation
                    // with an exception.
                    var nRID = StringMgr.GetRID(capture.Value.ToLower(), 0);
                    if (nRID <= 0)
                    {
                        throw new ApplicationException(String.Format("Cannot convert local variable '{0}' to RID!",capture.Value));
                    }

                    var szRID = nRID.ToString(CultureInfo.InvariantCulture);
                    // Capture indexes refer to the original string, so nOffset shifts them by the
                    // length already removed. Example: local.speed with RID 42 swaps five
                    // characters for two, so later captures move left by 3.
                    builder.Replace(capture.Value, szRID, capture.Index - nOffset, capture.Length);

                    nOffset += capture.Value.Length - szRID.Length;
                }
            }
            // The parameter is written back only when at least one local was found; the true
            // result does not depend on it.
            if (replaced)
            {
                ListParam[1].Value = builder.ToString();
            }

            return true;
        }

        private static readonly Regex LocalOrTagReplacer = new Regex(@"((local\.(?<Locals>\w+)|tag\.(?<Tags>\w+)|""\w+"")\s*:\s*\w+\s*\w+\s*)+", RegexOptions.IgnoreCase | RegexOptions.Singleline);
    }
}
