#!/usr/bin/env bash
# Builds everything and runs the tests on this machine: installs what is missing and sets up
# the database first (scripts/setup.sh). The tests reset the rtgs database and start their own
# T24 stand-in, FTP and SMTP servers on the ports of src/App.config, so stop start.sh first.
set -euo pipefail
ROOT=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
source "$ROOT/scripts/setup.sh"
cd "$ROOT"
dotnet build RtgsFileProcessor.sln
MONO_IOMAP=all xvfb-run -a dotnet test RtgsFileProcessor.sln --no-build
