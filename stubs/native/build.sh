#!/usr/bin/env bash
# Builds every stand-in stubs/native/X.c into stubs/native/lib/libX.so (Mono loads it for "X.dll").
set -euo pipefail
cd "$(dirname "$0")"
mkdir -p lib
for c in *.c; do
  [ -e "$c" ] || continue
  gcc -shared -fPIC -O2 -o "lib/lib${c%.c}.so" "$c"
done
