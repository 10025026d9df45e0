#!/usr/bin/env bash
# Starts the AD (port 389) and ADAM (port 1026) stand-ins, then DirectoryBrowser with the argument given.
cd "$(dirname "$0")"
trap 'kill $(jobs -p) 2>/dev/null' EXIT
python3 stubs/ldapserver.py 389 stubs/ad.ldif &
python3 stubs/ldapserver.py 1026 stubs/adam.ldif &
sleep 1
mono 002_DirectoryBrowser/src/Applications/Sample.NET/DirectoryBrowser/bin/DirectoryBrowser.exe "$@"
