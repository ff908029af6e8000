#!/usr/bin/env bash
# Builds the stand-in (stubs/) and the game, then runs the game under Mono from its output
# folder, in a real window: under Xvfb where there is no display.
set -e
cd "$(dirname "$0")"
bash stubs/build.sh
dotnet build src/FBGFXDemo -c Release -v q -nologo
# Mono maps kernel32.dll to its own process: preloading the stand-in puts its calls there.
run=(env LD_LIBRARY_PATH="$PWD/stubs/lib" LD_PRELOAD="$PWD/stubs/lib/libfbgfx.so" MONO_IOMAP=all mono FBGFXDemo.exe)
cd src/FBGFXDemo/bin/Release/net48
if [ -n "$DISPLAY" ]; then
    exec "${run[@]}"
fi
exec xvfb-run -a -s "-screen 0 1024x768x24" "${run[@]}"
