# Test FTP server for FtpService.Tests, on Debian's pyftpdlib: ftpserver.py ROOT USER PASSWORD.
# Listens on 127.0.0.1 at a free port and prints it. Sessions start in binary type, as IIS and
# vsftpd answer SIZE; the user "iis" (same password) gets listings in the Windows (IIS) style.
import logging, os, stat, sys, time
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.filesystems import AbstractedFS
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer


class FileSystem(AbstractedFS):
    def format_list(self, basedir, listing, ignore_err=True):
        if self.cmd_channel.username != "iis":
            yield from super().format_list(basedir, listing, ignore_err)
            return
        for name in listing:
            st = os.stat(os.path.join(basedir, name))
            size = "<DIR>" if stat.S_ISDIR(st.st_mode) else str(st.st_size)
            when = time.strftime("%m-%d-%y  %I:%M%p", time.localtime(st.st_mtime))
            yield ("%s %20s %s\r\n" % (when, size, name)).encode("utf8")


class Handler(FTPHandler):
    abstracted_fs = FileSystem

    def on_connect(self):
        self._current_type = "i"


root, user, password = sys.argv[1:4]
Handler.authorizer = DummyAuthorizer()
for name in (user, "iis"):
    Handler.authorizer.add_user(name, password, root, perm="elradfmwMT")
logging.basicConfig(level=logging.WARNING)
server = FTPServer(("127.0.0.1", 0), Handler)
print(server.socket.getsockname()[1], flush=True)
server.serve_forever()
