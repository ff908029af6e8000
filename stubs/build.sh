#!/bin/bash
# Builds lib/libfbgfx.so (stand-in for fbgfx.dll and the Windows API DLLs) for Mono.
set -e
cd "$(dirname "$0")"
mkdir -p lib
if [ ! lib/libfbgfx.so -nt fbgfx.c ]; then
    if command -v pkg-config >/dev/null; then
        flags=$(pkg-config --cflags --libs x11 libpng freetype2)
    else
        flags="-I/usr/include/freetype2 -lX11 -lpng -lfreetype"
    fi
    gcc -shared -fPIC -O2 -Wall -o lib/libfbgfx.so fbgfx.c $flags
fi
for n in user32 kernel32 winmm; do ln -sf libfbgfx.so lib/lib$n.so; done
