#!/usr/bin/env bash
# Builds the solution, runs every tests/*.Tests assembly under Mono with the xunit console runner (each on its
# own Xvfb that does not reset when its last client leaves: a Mono program's first X connection closes before
# its next one opens, which then could find the server resetting and no display),
# and ends with one line "N passed, N failed"; exits non-zero on any failure.
set -uo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
# No X input method: with one, Mono's second UI thread (JetControls's GUI thread) reads XIM event filters that the
# test's thread is adding or freeing at the same time, and libX11 crashes in XFilterEvent now and then.
export MONO_WINFORMS_XIM_STYLE=disabled
dotnet build Solnolia.sln -c Debug -nologo -v q || { echo "0 passed, 1 failed"; exit 1; }
runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe 2>/dev/null)
passed=0; failed=0
for dll in tests/*.Tests/bin/Debug/net48/*.Tests.dll; do
  [ -f "$dll" ] || continue
  out=$(cd "$(dirname "$dll")" && xvfb-run -a -s "-screen 0 640x480x8 -noreset" mono "$runner" "$(basename "$dll")" -noappdomain -parallel none 2>&1)
  echo "$out" | grep -vE '^\s*$' | tail -n 40
  echo "$out" | grep -A 12 '\[FAIL\]'
  line=$(echo "$out" | grep -oE 'Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+' | tail -1)
  if [ -z "$line" ]; then failed=$((failed+1)); continue; fi
  read -r t e f s <<<"$(echo "$line" | grep -oE '[0-9]+' | tr '\n' ' ')"
  passed=$((passed + t - f - s)); failed=$((failed + f + e))
done
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
