#!/usr/bin/env bash
# Builds both parts and runs each job through run.sh, with the stand-ins, as a user would.
cd "$(dirname "$0")"
for p in 001_AD/src/AD 002_DirectoryBrowser/src/Applications/Sample.NET/DirectoryBrowser; do dotnet build -nologo -v q $p || exit 1; done
pass=0 fail=0
check() { if [ "$2" = "$3" ]; then pass=$((pass+1)); else fail=$((fail+1)); printf 'FAIL: %s\n%s\n' "$1" "$2"; fi; }
check "no argument: the default naming context" "$(./run.sh </dev/null)" "DC=example
  CN=Users
    CN=root
    CN=alice
------ End of objects ---------"
check "a child RDN of the default root" "$(./run.sh CN=Users </dev/null)" "CN=Users
  CN=root
  CN=alice
------ End of objects ---------"
check "an ADsPath" "$(./run.sh LDAP://localhost:1026/O=Apps </dev/null)" "O=Apps
  CN=root
------ End of objects ---------"
check "a name that is no DN" "$(./run.sh Users </dev/null)" "Invalid DN Syntax
Usage: DirectoryBrowser.exe [objectBaseDN-Or-ADsPath]"
./run.sh page >/dev/null 2>&1 & page=$!
fields() { curl -s --retry 30 --retry-connrefused --retry-delay 1 http://127.0.0.1:8080/WebForm1.aspx |
	sed -n 's/.*<span id="\(UserID\|ADPath\|UPN\|ADAMGuid\|ADAMData\|Status\)"[^>]*>\([^<]*\)<.*/\2/p' | paste -sd'|'; }
check "the Auth page" "$(fields)" "root|example.com/Users/root|root@example.com|32|Hello from ADAM|"
pkill -f 'ldapserver.py 1026'
check "the Auth page with ADAM stopped" "$(fields)" "root|example.com/Users/root|root@example.com|32||Connect Error"
kill $page
echo "$pass passed, $fail failed"
[ $fail = 0 ]
