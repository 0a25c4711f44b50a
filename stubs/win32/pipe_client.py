#!/usr/bin/env python3
"""Client of the installer service pipe \\\\.\\pipe\\CysaVoLicenser, as served on Linux by stubs/win32.

Stands in for the installer builder that drives InstHost (started with its test switch, which calls
InstallerService.Instance.Init()) through the named pipe: it sends one command and prints the answer.

The stand-in (stubs/win32/win32.c) serves \\\\.\\pipe\\NAME on the Unix-domain socket ${TMPDIR:-/tmp}/pipe_NAME.
Framing, as src/SupportLib/Services/InstallerService.cs reads it (byte-mode pipe):
  - request: "COMMAND" or "COMMAND[END]ARGUMENT", encoded with Encoding.Default (UTF-8 under Mono on Linux),
    no terminator or length prefix, sent in ONE write of at most 1024 bytes: the service takes each
    ReadFile (up to 1024 bytes) as one command, so longer or back-to-back requests get split or merged;
    wait for the answer before sending the next command.
    COMMAND is a name of InstallerServiceCommand (Next, ChooseAllProducts, InsertPath, ..., ignoring case) or
    "licenseKey"; an unknown name is still answered ACK (the service only logs that it cannot run it).
  - answer: "ACK" (received), or "WHOIS" for licenseKey while a previous command still runs; no terminator,
    and the service keeps the connection open for more commands, so the answer is read by its length.

Usage: pipe_client.py COMMAND [ARGUMENT] [--pipe NAME] [--timeout SECONDS]
Prints the answer; exit status 0 when one came, 1 on a connection error or time-out, 2 on bad usage.
"""
import argparse
import os
import socket
import sys
import time

ANSWERS = ("ACK", "WHOIS")
MAX_REQUEST = 1024  # the service's read buffer


def socket_path(pipe_name):
    """Path of the Unix socket that stubs/win32 binds for \\\\.\\pipe\\pipe_name."""
    tmp = os.environ.get("TMPDIR") or "/tmp"
    if len(tmp) > 1:
        tmp = tmp.rstrip("/") or "/"
    return "%s/pipe_%s" % (tmp, pipe_name.replace("\\", "_").replace("/", "_"))


def frame(command, argument=None):
    """The bytes of one request."""
    text = command if argument is None else command + "[END]" + argument
    return text.encode("utf-8")


def send_command(command, argument=None, pipe_name="CysaVoLicenser", timeout=10.0):
    """Send one command, return the service's answer ("ACK" or "WHOIS", or what else came before the time-out)."""
    if not command or "[END]" in command:
        raise ValueError("the command must be non-empty and hold no [END]")
    data = frame(command, argument)
    if len(data) > MAX_REQUEST:
        raise ValueError("request of %d bytes: the service reads at most %d per command" % (len(data), MAX_REQUEST))
    deadline = time.monotonic() + timeout
    with socket.socket(socket.AF_UNIX, socket.SOCK_STREAM) as sock:
        sock.settimeout(timeout)
        sock.connect(socket_path(pipe_name))
        sock.sendall(data)
        answer = b""
        while True:
            text = answer.decode("utf-8", "replace")
            if text in ANSWERS or (answer and not any(a.startswith(text) for a in ANSWERS)):
                return text
            left = deadline - time.monotonic()
            if left <= 0:
                raise TimeoutError("no full answer within %gs (got %r)" % (timeout, text))
            sock.settimeout(left)
            chunk = sock.recv(64)
            if not chunk:
                if answer:
                    return text
                raise ConnectionError("the service closed the pipe without answering")
            answer += chunk


def main(argv=None):
    parser = argparse.ArgumentParser(description="Send one command to InstHost's installer service pipe.")
    parser.add_argument("command", help="InstallerServiceCommand name (e.g. Next, Finish) or licenseKey")
    parser.add_argument("argument", nargs="?", help="optional argument, sent after [END]")
    parser.add_argument("--pipe", default="CysaVoLicenser", help="pipe name (default CysaVoLicenser)")
    parser.add_argument("--timeout", type=float, default=10.0, help="seconds to wait (default 10)")
    args = parser.parse_args(argv)
    try:
        answer = send_command(args.command, args.argument, args.pipe, args.timeout)
    except ValueError as e:
        print("pipe_client: %s" % e, file=sys.stderr)
        return 2
    except (OSError, TimeoutError) as e:
        print("pipe_client: %s: %s" % (socket_path(args.pipe), e), file=sys.stderr)
        return 1
    print(answer)
    return 0


if __name__ == "__main__":
    sys.exit(main())
