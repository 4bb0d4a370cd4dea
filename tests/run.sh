#!/usr/bin/env bash
# Builds the program and its tests, then runs the tests with xunit's console runner under Mono and Xvfb, inside
# stubs/run-standins (the device, SFTP/SSH and update-site stand-ins in a private network namespace; needs root).
# Prints the runner's totals as one line "N passed, N failed"; exits non-zero when a test fails or none ran.
set -eu
cd "$(dirname "$0")/.."
dotnet build tests/BoltConfig.Tests/BoltConfig.Tests.csproj -c Release -nologo -v q
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
out=tests/BoltConfig.Tests/bin/Release/net48
run() {
	rm -f "$out/results.xml"
	MONO_IOMAP=all stubs/run-standins xvfb-run -a -s '-screen 0 1280x1024x24' \
		mono "$runner" "$out/BoltConfig.Tests.dll" -noshadow -parallel none -xml "$out/results.xml"
}
set +e
# Mono 6.8 (Debian, arm64) now and then dies in its own garbage collector; the runner then writes no results.
# Such a run proves nothing either way, so it is run again, up to three runs in all.
for attempt in 1 2 3; do
	run
	rc=$?
	[ -f "$out/results.xml" ] && break
	echo "The Mono runtime ended test run $attempt without results (exit status $rc)."
done
set -e
[ -f "$out/results.xml" ] || { echo "0 passed, 0 failed (no results, exit status $rc)"; exit 1; }
total=$(grep -o 'total="[0-9]*"' "$out/results.xml" | head -1 | tr -dc 0-9)
failed=$(grep -o 'failed="[0-9]*"' "$out/results.xml" | head -1 | tr -dc 0-9)
errors=$(grep -o 'errors="[0-9]*"' "$out/results.xml" | head -1 | tr -dc 0-9)
echo "$((total - failed)) passed, $failed failed"
# The results decide (a crash of Mono while it tears the process down after writing them changes nothing)
[ "$total" -gt 0 ] && [ "$failed" = 0 ] && [ "$errors" = 0 ]
