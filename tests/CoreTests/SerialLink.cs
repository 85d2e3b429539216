/*
 * Gives serial tests a connected pair of device paths under the temp directory, kept alive by a
 * child process for as long as the object lives.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace CoreTests
{
    /// <summary>Two linked ptys from socat: the program opens A, the device stand-in B.</summary>
    public sealed class SerialLink : IDisposable
    {
        private readonly Process socat;
        public readonly string A, B;

        public SerialLink()
        {
            // Eight hex digits of a new GUID keep tests running at the same time from sharing link
            // paths.
            string name = Path.Combine(Path.GetTempPath(), "link" + Guid.NewGuid().ToString("N").Substring(0, 8));
            A = name + "A";
            B = name + "B";
            socat = Process.Start("socat", "pty,raw,echo=0,link=" + A + " pty,raw,echo=0,link=" + B);
            // Waits up to 50 × 100 ms = 5 s for both links to appear; if they never do, the
            // constructor still returns and the first open of A or B fails instead.
            for (int i = 0; i < 50 && !(File.Exists(A) && File.Exists(B)); i++)
                Thread.Sleep(100);
        }

        public void Dispose()
        {
            // Killing the child removes the pair; the link files are then deleted, and File.Delete
            // does nothing for a path that is already gone.
            socat.Kill();
            socat.WaitForExit();
            File.Delete(A);
            File.Delete(B);
        }
    }
}
