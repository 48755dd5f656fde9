#!/usr/bin/python3
"""Stand-in for the mail server (SMTP) that DlgForNoteMail sends the open ECG to.

The protocol is Debian's python3-aiosmtpd (run with Debian's /usr/bin/python3). This file only
sets what the client needs: AUTH LOGIN without TLS, the challenges "Username:" and "Password:",
one account (user and password from the command line), and it stores each received message as a
file in a folder: the envelope as "Return-Path:" and "Delivered-To:" lines, then the DATA bytes.

    /usr/bin/python3 stubs/smtp_server.py --dir FOLDER --user USER --password PASSW [--host 127.0.0.1] [--port 25]
"""
import argparse
import asyncio
import logging
import os
import signal
import sys
import warnings

from aiosmtpd.smtp import SMTP, AuthResult


class LoginSMTP(SMTP):
    AuthLoginUsernameChallenge = "Username:"
    AuthLoginPasswordChallenge = "Password:"


class StoreHandler:
    def __init__(self, folder):
        self.folder = folder
        self.count = 0

    async def handle_DATA(self, server, session, envelope):
        self.count += 1
        name = os.path.join(self.folder, "%04d-%d.eml" % (self.count, os.getpid()))
        head = "Return-Path: <%s>\r\n" % envelope.mail_from
        head += "".join("Delivered-To: <%s>\r\n" % r for r in envelope.rcpt_tos)
        with open(name + ".part", "wb") as f:
            f.write(head.encode("ascii", "replace") + envelope.original_content)
        os.replace(name + ".part", name)
        return "250 Message accepted for delivery"


def main():
    ap = argparse.ArgumentParser()
    ap.add_argument("--host", default="127.0.0.1")
    ap.add_argument("--port", type=int, default=25)
    ap.add_argument("--dir", required=True)
    ap.add_argument("--user", required=True)
    ap.add_argument("--password", required=True)
    a = ap.parse_args()
    warnings.simplefilter("ignore")  # AUTH without TLS is what the client speaks
    logging.getLogger("mail.log").setLevel(logging.ERROR)
    os.makedirs(a.dir, exist_ok=True)
    handler = StoreHandler(a.dir)

    def authenticator(server, session, envelope, mechanism, auth_data):
        ok = auth_data.login == a.user.encode() and auth_data.password == a.password.encode()
        return AuthResult(success=ok, handled=False)  # a failure is answered with 535

    loop = asyncio.new_event_loop()
    asyncio.set_event_loop(loop)
    factory = lambda: LoginSMTP(handler, hostname="mail.localdomain", auth_required=True,
                                auth_require_tls=False, authenticator=authenticator, loop=loop)
    server = loop.run_until_complete(loop.create_server(factory, host=a.host, port=a.port))
    for sig in (signal.SIGTERM, signal.SIGINT):
        loop.add_signal_handler(sig, loop.stop)
    print("listening on %s:%d" % (a.host, a.port), flush=True)
    loop.run_forever()
    server.close()
    loop.run_until_complete(server.wait_closed())
    return 0


if __name__ == "__main__":
    sys.exit(main())
