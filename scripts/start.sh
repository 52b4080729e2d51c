#!/usr/bin/env bash
# Starts the program with all it needs on this machine: PostgreSQL (schema and seed loaded
# once, scripts/setup.sh), the T24 stand-in (stubs/t24_stub.py), Debian's FTP server
# (pyftpdlib) and SMTP server (aiosmtpd), then the window, from its output folder, on $DISPLAY
# or on Xvfb when there is none. The servers stop when the window closes.
set -euo pipefail
ROOT=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
source "$ROOT/scripts/setup.sh"
cd "$ROOT"
dotnet build src/RtgsFileProcessor.csproj
OUT="$ROOT/src/bin/Debug/net48"
mkdir -p "$OUT/log"

/usr/bin/python3 stubs/t24_stub.py --port 8024 --sms-log /tmp/rtgs/sms.log > "$OUT/log/t24_stub.out" 2>&1 &
pids=($!)
/usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p 2121 -w -d /tmp/rtgs/ftp -u rtgsftp -P ftp-pass > "$OUT/log/ftp.out" 2>&1 &
pids+=($!)
/usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox /tmp/rtgs/mail > "$OUT/log/smtp.out" 2>&1 &
pids+=($!)
trap 'kill "${pids[@]}" 2>/dev/null' EXIT

cd "$OUT"
if [ -n "${DISPLAY:-}" ]; then
    MONO_IOMAP=all mono RtgsFileProcessor.exe
else
    MONO_IOMAP=all xvfb-run -a -s "-screen 0 1280x800x24" mono RtgsFileProcessor.exe
fi
