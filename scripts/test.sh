#!/usr/bin/env bash
# Builds the game and runs the tests in a 480x800 Xvfb screen with a window manager, so the
# game's full-screen window covers the screen; there is no sound device.
set -euo pipefail
cd "$(dirname "$0")/.."
export ALSOFT_DRIVERS=null
xvfb-run -a -s "-screen 0 480x800x24" bash -c \
  'matchbox-window-manager -use_titlebar no & dotnet test tests/Tellera.Tests/Tellera.Tests.csproj --logger "console;verbosity=normal" "$@"' bash "$@"
