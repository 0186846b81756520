#!/usr/bin/env bash
# Builds every project and runs every test suite (the net48 one under Mono, inside Xvfb for the
# form), then prints one line "N passed, N failed" summed over the suites.
set -uo pipefail
cd "$(dirname "$0")"
dotnet build All.slnx -nologo -v quiet || exit 1
log=$(mktemp)
xvfb-run -a dotnet test All.slnx --no-build -nologo 2>&1 | tee "$log"
status=${PIPESTATUS[0]}
passed=$(grep -oE 'Passed: +[0-9]+' "$log" | awk '{s += $2} END {print s + 0}')
failed=$(grep -oE 'Failed: +[0-9]+' "$log" | awk '{s += $2} END {print s + 0}')
rm -f "$log"
echo "$passed passed, $failed failed"
[ "$status" -eq 0 ] && [ "$failed" -eq 0 ] && [ "$passed" -gt 0 ]
