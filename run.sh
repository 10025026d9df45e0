#!/usr/bin/env bash
# Starts the AD (port 389) and ADAM (port 1026) stand-ins, then DirectoryBrowser with the argument given,
# or with "page" the Auth page at http://127.0.0.1:8080/WebForm1.aspx.
cd "$(dirname "$0")"
trap 'kill $(jobs -p) 2>/dev/null' EXIT
python3 stubs/ldapserver.py 389 stubs/ad.ldif &
python3 stubs/ldapserver.py 1026 stubs/adam.ldif &
sleep 1
if [ "$1" = page ]; then
	fastcgi-mono-server4 /socket=tcp:127.0.0.1:9000 /applications=/:$PWD/001_AD/src/AD &
	nginx -p 001_AD/src/AD/ -c nginx.conf -g 'daemon off;' &
	wait
else
	mono 002_DirectoryBrowser/src/Applications/Sample.NET/DirectoryBrowser/bin/DirectoryBrowser.exe "$@"
fi
