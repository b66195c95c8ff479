/*
 * Turns a free-text priority filter such as "1, 3-5, >=8" into a compact, normalized list of the
 * priority numbers it covers. Compute matches the text against one composite regular expression.
 * Each Add helper then reads the captures of one named group and adds the numbers that group
 * denotes to a shared SortedSet, which drops duplicates and keeps ascending order. Open-ended
 * terms and range terms are capped by the highest priority in AlarmServiceFile, so that property
 * must be set before Compute is called. CreateSortedString finally collapses consecutive numbers
 * back into ranges.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService
{
    public class PriorityChecker
    {
        /// <summary>
        /// Write-only from outside; Compute returns false while it is null.
        /// </summary>
        public AlarmServiceFile AlarmServiceFile { private get; set; }

        // ReSharper disable once InconsistentNaming
        private const string MultiNumberPattern = @"(?<MultiNumber>\s*\d+\s*(-|\.\.)\s*\d+\s*)";
        // ReSharper disable once InconsistentNaming
        private const string SingleNumberPattern = @"(?<SingleNumber>\s*\d+\s*)";
        // ReSharper disable once InconsistentNaming
        private const string CreateThenPattern = @"(?<CreateThen>(\s*\d+\s*<\s*)|\s*>\s*\d+\s*)";
        // ReSharper disable once InconsistentNaming
        private const string SmallerThenPattern = @"(?<SmallerThen>(\s*\d+\s*>\s*)|\s*<\s*\d+\s*)";
        // ReSharper disable once InconsistentNaming
        private const string CreateEqualsThenPattern = @"(?<CreateEqualsThen>(\s*\d+\s*<=\s*)|\s*>=\s*\d+\s*)";
        // ReSharper disable once InconsistentNaming
        private const string SmallerEqualsThenPattern = @"(?<SmallerEqualsThen>(\s*\d+\s*>=\s*)|\s*<=\s*\d+\s*)";

        
        /// <summary>
        /// Each repetition matches one term followed by an optional single character, such as a
        /// comma. Alternatives are tried left to right, so the two-character operators come before
        /// &lt; and &gt;, and ranges come before single numbers; otherwise "3&lt;=" could be read
        /// as "3&lt;" plus a separator, and "2-5" as just "2". Both operand orders are accepted, so
        /// "&gt;4" and "4&lt;" both mean greater than 4.
        /// </summary>
        private const string PriorityValueRegexPattern = @"((" +
                                                          //value should be smaller/greater/greaterEquals/smallerEquals as number
                                                          SmallerEqualsThenPattern + @"|" +
                                                          CreateEqualsThenPattern + @"|" +
                                                          SmallerThenPattern + @"|" +
                                                          CreateThenPattern + @"|" +
                                                          //value can be Number, Number-Number1 or ranges like Number..Number1
                                                          MultiNumberPattern + @"|" +
                                                          SingleNumberPattern + @")(,|.)?)+";


        public bool Compute(string priorities, out string sortedPriorities)
        {
            sortedPriorities = null;
            if (string.IsNullOrWhiteSpace(priorities))
            {
                return false;
            }

            if (AlarmServiceFile == null)
            {
                return false;
            }

            var patternRegex = new Regex(PriorityValueRegexPattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // Match returns only the first run of consecutive terms; the Captures of each named
            // group collect every repetition within that run.
            var m = patternRegex.Match(priorities);
            if (!m.Success)
            {
                return false;
            }
            // The SortedSet keeps values unique and ascending, which CreateSortedString depends
            // on.
            var p = new SortedSet<uint>();
            AddSingleNumbers(m, p);
            AddMultiNumbers(m, p);
            AddGreaterThenNumbers(m, p);
            AddSmallerThenNumbers(m, p);
            AddGreaterEqualsThenNumbers(m, p);
            AddSmallerEqualsThenNumbers(m, p);

            sortedPriorities = CreateSortedString(p);
            // If the filter matched but yields no numbers, the result is false.
            return sortedPriorities.Length > 0;
        }
        
        /// <summary>
        /// Expects ascending, duplicate-free input and writes each run of consecutive values
        /// through AddPriorities. For {1,2,3,5,7,8}, the runs 1-3 and 5 are written when the gaps
        /// before 5 and 7 appear, and the open run 7-8 is written after the loop, giving
        /// "1-3,5,7,8".
        /// </summary>
        private static string CreateSortedString(IEnumerable<uint> priorities)
        {
            if (priorities == null || !priorities.Any())
            {
                return string.Empty;
            }
            var sortedPriorities = new StringBuilder();
            var start = priorities.First();
            var end = start;
            long limitToContinue = -1;
            
            foreach (var p in priorities.Skip(1))
            {
                if (p == (end + 1))
                {
                    end = p;
                }
                else
                {
                    limitToContinue = end;
                    AddPriorities(start, end, sortedPriorities);
                    start = p;
                    end = p;
                }
            }
            
            // Writes the run still open after the loop. With ascending input, end always exceeds
            // the previous run's end, and the initial -1 covers a one-element set.
            if (end > limitToContinue)
            {
                AddPriorities(start, end, sortedPriorities);
            }


            return sortedPriorities.ToString();
        }

        /// <summary>
        /// Formats one run: a single value as "5", two adjacent values as "7,8", and three or more
        /// as "1-3", with a comma before every run after the first.
        /// </summary>
        private static void AddPriorities(uint start, uint end, StringBuilder sortedPriorities)
        {
                if (sortedPriorities.Length > 0)
                {
                    sortedPriorities.Append(@",");
                }
                sortedPriorities.Append(start);
                if (end == start + 1)
                {
                    sortedPriorities.Append(@",");
                    sortedPriorities.Append(end);
                }
                else if (end > start + 1)
                {
                    sortedPriorities.Append(@"-");
                    sortedPriorities.Append(end);
                }
        }

        private void AddGreaterEqualsThenNumbers(Match m, ISet<uint> priorities)
        {
            foreach (Capture c in m.Groups["CreateEqualsThen"].Captures)
            {
                // Splitting on both operators and taking the first non-empty piece extracts the
                // number whether it stands before the operator ("4<=") or after it (">=4"); either
                // form adds 4 up to the last priority.
                if (uint.TryParse(c.Value.Trim().Split(new[] {@"<=", ">="}, System.StringSplitOptions.RemoveEmptyEntries)[0].Trim(), out var p))
                {
                    var lastPrioInSResult = AlarmServiceFile.Root.PriorityList.GetLastPriority();
                    for (var i = p; i <= lastPrioInSResult; ++i)
                    {
                        priorities.Add(i);
                    }
                }
            }
        }

        private void AddSmallerEqualsThenNumbers(Match m, ISet<uint> priorities)
        {
            foreach (Capture c in m.Groups["SmallerEqualsThen"].Captures)
            {
                if (uint.TryParse(c.Value.Trim().Split(new[] { @"<=", ">=" }, System.StringSplitOptions.RemoveEmptyEntries)[0].Trim(), out var p))
                {
                    var lastPrioInSResult = AlarmServiceFile.Root.PriorityList.GetLastPriority();
                    // Inclusive upper bound, starting at 0 and capped at the last priority: "<=3"
                    // with a last priority of 10 adds 0, 1, 2 and 3.
                    for (var i = 0u; i <= p && i <= lastPrioInSResult; ++i)
                    {
                        priorities.Add(i);
                    }
                }
            }
        }

        private void AddGreaterThenNumbers(Match m, ISet<uint> priorities)
        {
            foreach (Capture c in m.Groups["CreateThen"].Captures)
            {
                if (uint.TryParse(c.Value.Trim().Split(new[] { @"<", ">" }, System.StringSplitOptions.RemoveEmptyEntries)[0].Trim(), out var p))
                {
                    var lastPrioInSResult = AlarmServiceFile.Root.PriorityList.GetLastPriority();
                    // Strictly greater: ">4" with a last priority of 6 adds 5 and 6; nothing is
                    // added when p is at or above the last priority.
                    for (var i = p + 1u; i <= lastPrioInSResult; ++i)
                    {
                        priorities.Add(i);
                    }
                }
            }
        }

        private void AddSmallerThenNumbers(Match m, ISet<uint> priorities)
        {
            foreach (Capture c in m.Groups["SmallerThen"].Captures)
            {
                if (uint.TryParse(c.Value.Trim().Split(new[] { @"<", ">" }, System.StringSplitOptions.RemoveEmptyEntries)[0].Trim(), out var p))
                {
                    var lastPrioInSResult = AlarmServiceFile.Root.PriorityList.GetLastPriority();
                    // Strictly smaller: "<3" adds 0, 1 and 2, also capped at the last priority;
                    // "<0" adds nothing.
                    for (var i = 0u; i < p && i <= lastPrioInSResult; ++i)
                    {
                        priorities.Add(i);
                    }
                }
            }
        }

        private void AddMultiNumbers(Match m, ISet<uint> priorities)
        {
            foreach (Capture c in m.Groups["MultiNumber"].Captures)
            {
                // The regex guarantees two numbers around - or .., so the split yields two pieces.
                // "2..5" adds 2 through 5, a reversed range such as "5-2" adds nothing, and values
                // above the last priority are dropped.
                var numbers = c.Value.Trim().Split(new[] { @"-" , ".."}, System.StringSplitOptions.RemoveEmptyEntries);
                if (uint.TryParse(numbers[0].Trim(), out var pStart) && uint.TryParse(numbers[1].Trim(), out var pEnd))
                {
                    var lastPrioInSResult = AlarmServiceFile.Root.PriorityList.GetLastPriority();
                    for (var i = pStart; i <= pEnd && i <= lastPrioInSResult; ++i)
                    {
                        priorities.Add(i);
                    }
                }
            }
        }
        /// <summary>
        /// Single numbers are added as written, without the last-priority cap that the other term
        /// kinds apply.
        /// </summary>
        private static void AddSingleNumbers(Match m, ISet<uint> priorities)
        {
            foreach (Capture c in m.Groups["SingleNumber"].Captures)
            {
                if (uint.TryParse(c.Value.Trim(), out var p))
                {
                    priorities.Add(p);
                }
            }
        }
    }
}
