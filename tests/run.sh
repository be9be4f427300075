#!/usr/bin/env bash
# Builds DiaWs, starts the stand-in service and runs the real exe under Mono against it.
set -u
cd "$(dirname "$0")/.."
dotnet build src -nologo -v q >/dev/null || { echo "build failed"; echo "0 passed, 1 failed"; exit 1; }
bin=src/bin/Debug/net48
port=18765
url=http://127.0.0.1:$port
python3 stubs/service.py $port 2>/dev/null & stub=$!
trap 'kill $stub' EXIT
for i in $(seq 50); do (echo >/dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.1; done
pass=0 fail=0
run() { out=$(MONO_IOMAP=all mono $bin/DiaWs.exe "$@"); got=$(cat $bin/jsonResult.txt); }
check() { if [[ $2 == "$3" ]]; then pass=$((pass+1)); else fail=$((fail+1)); echo "FAIL $1: $2"; fi; }

# Job 1: json.txt is sent, the reply is shown and recorded.
echo '[{"id": 1}, {"id": 2}]' > $bin/json.txt
run -url $url/api/v3/sis/json
check "reply shown" "$out" "result WS: $got"
check "reply recorded" "$got" '{"path": "/api/v3/sis/json", "items": 2, "received": [{"id": 1}, {"id": 2}]}'

# Job 2: the last -url wins and a trailing -url is ignored.
run -url $url/first -url $url/last -url
check "last -url wins" "$got" '{"path": "/last", "items": 2, "received": [{"id": 1}, {"id": 2}]}'

# Job 3: failures are recorded as an error object, replacing the earlier result.
echo 'not json' > $bin/json.txt
run -url $url/api/v3/sis/json
check "HTTP error" "$got" '{  "msg": "The remote server returned an error: (400) Bad Request.",  "code": "401"}'
rm $bin/json.txt
run -url $url/api/v3/sis/json
check "missing json.txt" "$got" '{  "msg": "Could not find file \"'"$PWD/$bin"'/json.txt\"",  "code": "401"}'

echo "$pass passed, $fail failed"
[ $fail -eq 0 ]
