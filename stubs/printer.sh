#!/usr/bin/env bash
# Stand-in for the printer (a device): Debian's CUPS with its cups-pdf virtual
# printer, as a default queue named PDF. Pages printed to it land as PDF files
# under the printing user's ~/PDF. Running it twice does no harm.
set -e
if ! lpstat -r 2>/dev/null | grep -q "is running"; then
  cupsd
fi
for i in $(seq 1 50); do
  lpstat -r 2>/dev/null | grep -q "is running" && break
  sleep 0.2
done
lpadmin -p PDF -v cups-pdf:/ -E -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd
lpadmin -d PDF
