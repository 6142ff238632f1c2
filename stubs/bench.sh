#!/usr/bin/env bash
# Test bench (stand-in for the PC, its network and the devices): runs COMMAND on the "PC" side of
# two network namespaces joined by a veth pair, with the devices played by DeviceSim on the other
# side, pseudo-terminal serial ports (/dev/ttyS9 for a serial logger, /dev/ttyUSB0 for the radio
# dongle), a fake USB product entry for the dongle, the update server's host name mapped to the
# device side (served there over HTTPS with a throw-away CA that only the PC side trusts), the pty
# shim preloaded and an Xvfb display. Run as root. Tears everything down.
#   usage: stubs/bench.sh COMMAND [ARGS...]
#   BENCH_SIM=0 starts no DeviceSim (tests that start their own).
set -euo pipefail
# One bench at a time on this machine: its namespaces and /dev links have fixed names.
exec 9>/tmp/rms-bench.lock
flock 9
here=$(cd "$(dirname "$0")" && pwd)
root=$(cd "$here/.." && pwd)
B=${BENCH_DIR:-/tmp/rms-bench}
PC=rms-pc
DEV=rms-dev
# Addresses only on the veth pair inside the two namespaces.
export BENCH_PC_IP=10.213.0.1 BENCH_DEV_IP=10.213.0.2 BENCH_NET=10.213.0
export BENCH_SERIAL=/dev/ttyS9 BENCH_DONGLE=/dev/ttyUSB0 BENCH_DIR=$B
pids=()

cleanup() {
  set +e
  for p in "${pids[@]}"; do kill "$p" 2>/dev/null; done
  wait 2>/dev/null
  ip netns del $PC 2>/dev/null; ip netns del $DEV 2>/dev/null
  rm -f "$BENCH_SERIAL" "$BENCH_DONGLE"
  rm -rf /etc/netns/$PC "$B"
}
cleanup
trap cleanup EXIT
mkdir -p "$B/www/div/me/rmsconfig"

ip netns add $PC
ip netns add $DEV
ip -n $PC link set lo up
ip -n $DEV link set lo up
ip -n $PC link add rms-pc0 type veth peer name rms-dev0 netns $DEV
ip -n $PC addr add $BENCH_PC_IP/24 dev rms-pc0
# The device side holds one address per simulated network device (.2 to .9).
for i in 2 3 4 5 6 7 8 9; do ip -n $DEV addr add $BENCH_NET.$i/24 dev rms-dev0; done
ip -n $PC link set rms-pc0 up
ip -n $DEV link set rms-dev0 up

# Serial port and dongle: the program opens the /dev end, DeviceSim the other.
socat PTY,link="$BENCH_SERIAL",raw,echo=0 PTY,link="$B/sim-serial",raw,echo=0 & pids+=($!)
socat PTY,link="$BENCH_DONGLE",raw,echo=0 PTY,link="$B/sim-dongle",raw,echo=0 & pids+=($!)
for i in $(seq 50); do [ -e "$B/sim-serial" ] && [ -e "$B/sim-dongle" ] && break; sleep 0.1; done

# The update server's host name points at the device side (ip netns exec binds this over /etc/hosts).
mkdir -p /etc/netns/$PC
printf '127.0.0.1 localhost\n%s www2.vendor.example\n' "$BENCH_DEV_IP" > /etc/netns/$PC/hosts
# It serves over HTTPS only, with a certificate from a CA made here; $B/trust holds just that CA
# (named by subject hash, as cert-sync names them) for the PC side's Mono trust store below.
mkdir -p "$B/trust"
openssl req -x509 -newkey rsa:2048 -nodes -days 1 -subj "/CN=RMS bench CA" -keyout "$B/ca.key" -out "$B/ca.pem" 2>/dev/null
openssl req -newkey rsa:2048 -nodes -subj "/CN=www2.vendor.example" -keyout "$B/www.key" -out "$B/www.csr" 2>/dev/null
openssl x509 -req -in "$B/www.csr" -CA "$B/ca.pem" -CAkey "$B/ca.key" -CAcreateserial -days 1 -out "$B/www.pem" \
  -extfile <(echo subjectAltName=DNS:www2.vendor.example) 2>/dev/null
cp "$B/ca.pem" "$B/trust/$(openssl x509 -noout -subject_hash -in "$B/ca.pem").0"
if [ -f "$here/update.xml" ]; then
  cp "$here/update.xml" "$B/www/div/me/rmsconfig/update.xml"
  ip netns exec $DEV python3 -c '
import functools, http.server, ssl, sys
ip, www, cert, key = sys.argv[1:]
tls = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
tls.load_cert_chain(cert, key)
server = http.server.ThreadingHTTPServer((ip, 443), functools.partial(http.server.SimpleHTTPRequestHandler, directory=www))
server.socket = tls.wrap_socket(server.socket, server_side=True)
server.serve_forever()' "$BENCH_DEV_IP" "$B/www" "$B/www.pem" "$B/www.key" >/dev/null 2>&1 & pids+=($!)
fi

sim="$root/stubs/DeviceSim/bin/Debug/net48/DeviceSim.exe"
if [ "${BENCH_SIM:-1}" != 0 ] && [ -f "$sim" ]; then
  ip netns exec $DEV mono "$sim" --bench "$B" ${BENCH_SIM_ARGS:-} > "$B/devicesim.log" 2>&1 & pids+=($!)
  for i in $(seq 100); do [ -e "$B/devicesim.ready" ] && break; sleep 0.1; done
fi

shim="$B/ptyshim.so"
gcc -shared -fPIC -O2 -o "$shim" "$here/ptyshim/ptyshim.c" -ldl

# Under xvfb-run: waits until the display answers (libX11 through python3, at most 10 s), then runs
# the command; a display that never answers is reported with Xvfb's own messages.
cat > "$B/with-display.sh" <<'END'
#!/bin/sh
for i in $(seq 100); do
  python3 -c 'import ctypes, sys; x = ctypes.CDLL("libX11.so.6"); x.XOpenDisplay.restype = ctypes.c_void_p; sys.exit(not x.XOpenDisplay(None))' && exec "$@"
  sleep 0.1
done
echo "bench: display $DISPLAY does not answer; Xvfb said:" >&2
cat "$BENCH_DIR/xvfb.log" >&2
exec "$@"
END
chmod +x "$B/with-display.sh"

set +e
ip netns exec $PC bash -c '
  set -e
  # A radio dongle on the USB bus, as USB_FTDI finds it.
  mount -t tmpfs bench-usb /sys/bus
  mkdir -p /sys/bus/usb/devices/1-1
  echo AMB8665-RO1 > /sys/bus/usb/devices/1-1/product
  # Mono trusts the bench CA only, and only here (this mount namespace is private to the PC side).
  mount --bind '"$B/trust"' /usr/share/.mono/new-certs/Trust
  export LD_PRELOAD='"$shim"' MONO_IOMAP=all
  exec xvfb-run -a -e "$BENCH_DIR/xvfb.log" -s "-screen 0 1280x1024x24" "$BENCH_DIR/with-display.sh" "$@"' bench "$@"
rc=$?
exit $rc
