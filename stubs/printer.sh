#!/usr/bin/env bash
# Stand-in for the firm's printer: a CUPS queue named PDF (cups-pdf), made the default, that writes
# every print job as a PDF file into /var/spool/cups-pdf/out. Starts the CUPS scheduler when it is
# not running; safe to run again. Needs the Debian packages cups and printer-driver-cups-pdf; run as root.
set -e
out=/var/spool/cups-pdf/out
mkdir -p "$out"
chmod 1777 "$out"
sed -i "s|^Out .*|Out $out|" /etc/cups/cups-pdf.conf
if ! lpstat -r 2>/dev/null | grep -q "scheduler is running"; then
	/usr/sbin/cupsd
	for i in $(seq 60); do lpstat -r 2>/dev/null | grep -q "scheduler is running" && break; sleep 0.5; done
fi
if ! lpstat -p PDF >/dev/null 2>&1; then
	lpadmin -p PDF -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd
fi
lpadmin -d PDF
