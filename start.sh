#!/usr/bin/env bash
# Starts the program as its users do: builds when needed, prepares the device's storage folder and
# the stand-ins (sample tag files, barcode FIFO, trigger FIFOs, licence service), then runs it under
# Mono on the current X display, or on an Xvfb started here when there is none.
set -e
cd "$(dirname "$0")"
root=$(pwd)
bin="$root/TelteLor/bin/Debug/net48"
if [ ! -f "$bin/TelteLor.exe" ] || [ -n "$(find Common RFID RFIDC RFIDM RFIDU Barcode Imager TelteLor stubs -newer "$bin/TelteLor.exe" -type f -not -path '*/bin/*' -not -path '*/obj/*' | head -n 1)" ]; then
  dotnet build TelteLor.sln -nologo -v q
fi
[ -d "/Flash Disk/TelteLor" ] || { mkdir -p "/Flash Disk"; cp -r TelteLor/FlashDisk/TelteLor "/Flash Disk/"; }

run="${TELTELOR_RUN:-/tmp/teltelor}"
mkdir -p "$run/triggers"
[ -f "$run/tag.txt" ] || cp stubs/Balluff.RFID/sample-tag.txt "$run/tag.txt"
[ -f "$run/tags.txt" ] || cp stubs/Symbol.RFID3/sample-tags.txt "$run/tags.txt"
[ -p "$run/barcode" ] || mkfifo "$run/barcode"
export BIS_TAG_FILE="$run/tag.txt" RFID3_TAGS="$run/tags.txt" BARCODE_FIFO="$run/barcode" TRIGGER_DIR="$run/triggers"
export MONO_IOMAP=all

pids=()
trap 'kill "${pids[@]}" 2>/dev/null' EXIT
port=$(sed -n 's/.*key="serviceaddress" value="[^:"]*:\([0-9]*\)".*/\1/p' "$bin/AppConfig.xml")
mono stubs/LicenseService/bin/Debug/net48/LicenseService.exe "${port:-8731}" & pids+=($!)
if [ -z "$DISPLAY" ]; then
  Xvfb :57 -screen 0 800x600x24 >/dev/null 2>&1 & pids+=($!)
  export DISPLAY=:57
  sleep 1
fi
cd "$bin" && mono TelteLor.exe "$@"
