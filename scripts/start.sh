#!/usr/bin/env bash
# Starts the game in a 480x800 Xvfb screen on display :99 (look at it with
# DISPLAY=:99 ffmpeg -f x11grab -video_size 480x800 -i :99 -frames:v 1 shot.png; tap with
# DISPLAY=:99 xdotool, as the README shows). Names asked for by the game are typed on standard
# input.
set -euo pipefail
cd "$(dirname "$0")/.."
export ALSOFT_DRIVERS=null
xvfb-run -n 99 -s "-screen 0 480x800x24 -ac" bash -c \
  'matchbox-window-manager -use_titlebar no & dotnet run --project src/Droid/Tellera.Droid.csproj'
