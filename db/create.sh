#!/bin/sh
# Creates the SQLite database file named by the first argument from schema.sql and seed.sql
# (python3's sqlite3 module). The file must not exist yet.
set -e
if [ -z "$1" ] || [ -e "$1" ]; then
  echo "usage: db/create.sh <new database file>" >&2
  exit 1
fi
dir=$(cd "$(dirname "$0")" && pwd)
python3 - "$1" "$dir/schema.sql" "$dir/seed.sql" <<'PY'
import sqlite3, sys
db = sqlite3.connect(sys.argv[1])
for script in sys.argv[2:]:
    with open(script, encoding='utf-8') as f:
        db.executescript(f.read())
db.commit()
db.close()
PY
