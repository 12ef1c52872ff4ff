# FTP server for the tests: pyftpdlib serving one folder, read-only, to one user. Its reply that
# opens a download states the file's size, "(N bytes)", as many FTP servers write it; without it
# Mono's FtpWebRequest may set the response's length to 0 and WebClient then reads nothing.
# Arguments: host port user password folder
import sys

from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer


class HandlerComTamanho(FTPHandler):
    tamanho = None

    def ftp_RETR(self, file):
        self.tamanho = self.fs.getsize(file) if self.fs.isfile(file) else None
        try:
            return super().ftp_RETR(file)
        finally:
            self.tamanho = None

    def respond(self, resp, *args, **kwargs):
        if self.tamanho is not None and resp[:4] in ('150 ', '125 '):
            resp = '%s (%d bytes).' % (resp.rstrip('.'), self.tamanho)
        super().respond(resp, *args, **kwargs)


host, porta, usuario, senha, pasta = sys.argv[1:6]
autorizador = DummyAuthorizer()
autorizador.add_user(usuario, senha, pasta, perm='elr')
HandlerComTamanho.authorizer = autorizador
FTPServer((host, int(porta)), HandlerComTamanho).serve_forever()
