#!/usr/bin/env bash
# Starts the launcher against the stand-ins of stubs/ (building it first if needed), under the current
# display or, without one, under Xvfb on :99.
set -e
cd "$(dirname "$0")"
out=$PWD/src/bin/Debug/net48
[ -f "$out/CefGtaLauncher.exe" ] || dotnet build src
. stubs/world.sh "$out"
trap 'kill $LAUNCHERHOST_PID' EXIT
if [ -z "$DISPLAY" ]; then
  Xvfb :99 -screen 0 1280x800x24 >/dev/null 2>&1 &
  export DISPLAY=:99
  sleep 1
fi
cd "$out"
mono CefGtaLauncher.exe
