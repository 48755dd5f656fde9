#!/usr/bin/python3
"""Stand-in for the clinic's FTP server (settings FtpServer, FtpDir, FtpUser, FtpPassword).

A real FTP server from Debian's python3-pyftpdlib, on 127.0.0.1 only, with one account whose
home is the given folder. Run it with Debian's own python3:

    /usr/bin/python3 stubs/ftp_server.py --port 2121 --root /tmp/ftproot --user ecg --password ecg

File names in commands are read as UTF-8 (what Mono's FtpWebRequest sends); the LIST lines are
written in the --list-encoding, cp1251 by default, which is what FormWebData reads them as.
"""
import argparse
import os

from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.filesystems import AbstractedFS
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer


class ListEncodedFS(AbstractedFS):
    """LIST output re-encoded from pyftpdlib's UTF-8 into list_encoding."""
    list_encoding = 'cp1251'

    def format_list(self, basedir, listing, ignore_err=True):
        for line in AbstractedFS.format_list(self, basedir, listing, ignore_err):
            yield line.decode('utf8').encode(self.list_encoding, 'replace')


def main():
    p = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    p.add_argument('--port', type=int, default=2121)
    p.add_argument('--root', required=True, help='the account\'s home folder')
    p.add_argument('--user', default='ecg')
    p.add_argument('--password', default='ecg')
    p.add_argument('--list-encoding', default='cp1251')
    a = p.parse_args()
    os.makedirs(a.root, exist_ok=True)
    auth = DummyAuthorizer()
    auth.add_user(a.user, a.password, a.root, perm='elradfmw')
    handler = FTPHandler
    handler.authorizer = auth
    ListEncodedFS.list_encoding = a.list_encoding
    handler.abstracted_fs = ListEncodedFS
    server = FTPServer(('127.0.0.1', a.port), handler)
    print('FTP server on 127.0.0.1:%d, root %s' % (a.port, a.root), flush=True)
    server.serve_forever()


if __name__ == '__main__':
    main()
