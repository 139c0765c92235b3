#!/usr/bin/env bash
# Installs what a new machine lacks, then restores the NuGet packages (the content builder
# installs its own mgcb tool on the first build).
set -euo pipefail
cd "$(dirname "$0")/.."
export DEBIAN_FRONTEND=noninteractive
apt-get update -qq
apt-get install -y -qq xvfb xauth ffmpeg fonts-dejavu-core libsdl2-2.0-0 libopenal1 matchbox-window-manager xdotool >/dev/null
# The content builder's WAV importer runs these two names.
ln -sf "$(command -v ffmpeg)" /usr/local/bin/mgcb-ffmpeg
ln -sf "$(command -v ffprobe)" /usr/local/bin/mgcb-ffprobe
dotnet restore tests/Tellera.Tests/Tellera.Tests.csproj
