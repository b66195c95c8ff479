// Stand-in for the assembly attributes of the OPC UA SDK base: its Trace class is internal to the base, where
// NormeTra.UaBase ApplicationInstance uses it; the parts that import NormeTra.UaBase keep System.Diagnostics.Trace.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("NormeTra.UaBase")]
