#!/usr/bin/env bash
# The start command: PostgreSQL with the bankdocfirm database, the printer stand-in, then the
# program on the current DISPLAY with stubs/ on PATH and LANG=C.UTF-8. Run as root (see README.md).
set -e
cd "$(dirname "$0")"
db/setup.sh
stubs/printer.sh
dotnet build src -nologo -v q
dotnet build-server shutdown >/dev/null 2>&1 || true
PATH="$PWD/stubs:$PATH" LANG=C.UTF-8 exec mono src/bin/Debug/net48/BankDocFirm.exe
