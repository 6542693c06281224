#!/usr/bin/env bash
# Runs the tests against the stand-ins of stubs/ (needs a display: xvfb-run -a bash tests/run.sh).
cd "$(dirname "$0")/.."
out=$PWD/tests/bin/Debug/net48
[ -f "$out/CefGtaLauncher.Tests.exe" ] || dotnet build tests
. stubs/world.sh "$out"
cd "$out" && mono CefGtaLauncher.Tests.exe "$@"
result=$?
kill $LAUNCHERHOST_PID
exit $result
