#!/usr/bin/env bash
# Builds the program and its tests, then runs the tests with xunit's console runner under Mono and Xvfb, inside
# stubs/run-standins (the device, SFTP/SSH and update-site stand-ins in a private network namespace; needs root).
# Prints the runner's totals as one line "N passed, N failed"; exits non-zero when a test fails.
set -eu
cd "$(dirname "$0")/.."
dotnet build tests/BoltConfig.Tests/BoltConfig.Tests.csproj -c Release -nologo -v q
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
out=tests/BoltConfig.Tests/bin/Release/net48
set +e
MONO_IOMAP=all stubs/run-standins xvfb-run -a -s '-screen 0 1280x1024x24' \
	mono "$runner" "$out/BoltConfig.Tests.dll" -noshadow -parallel none -xml "$out/results.xml"
rc=$?
set -e
total=$(grep -o 'total="[0-9]*"' "$out/results.xml" | head -1 | tr -dc 0-9)
failed=$(grep -o 'failed="[0-9]*"' "$out/results.xml" | head -1 | tr -dc 0-9)
echo "$((total - failed)) passed, $failed failed"
exit $rc
