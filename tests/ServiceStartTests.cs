/*
 * Starts the real service through scripts/start-service.sh and checks that its threads take a
 * reprint request. A NOTAS row with a print date is seeded and a REIMP file naming it is dropped;
 * the test then waits for the file to vanish and for the print date to be cleared.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>The service started by the README's command: OnStart's threads take the work of the input folder.</summary>
    public class ServiceStartTests
    {
        [Fact]
        public void ServiceStartsFromItsScriptAndReprintsOnRequest()
        {
            const string nota = "#NFe35240111222333000181550010000009991000009990";
            Harness.Exec("DELETE FROM NOTAS WHERE IDNOTA = ?", nota);
            Harness.Exec("INSERT INTO NOTAS (IDNOTA, CSTAT, DATA_IMPRESSAO) VALUES (?, 100, NOW())", nota);
            string pedido = Harness.Drop("REIMP_teste.txt", "NFE|" + nota + "\r\n");
            string lockFile = Path.Combine(Harness.Run, "WeldeRen.lock");
            var start = Process.Start(new ProcessStartInfo("bash", Path.Combine(Harness.Bin, "..", "scripts", "start-service.sh")) { UseShellExecute = false });
            // The script must exit with code 0 within 180 s while the service keeps running; the
            // finally block reads the service's process id from WeldeRen.lock to stop it.
            Assert.True(start.WaitForExit(180000));
            try
            {
                Assert.Equal(0, start.ExitCode);
                DateTime end = DateTime.Now.AddSeconds(60);
                // Polls every 500 ms for up to 60 s, waiting for the service to take the request
                // file.
                while (File.Exists(pedido) && DateTime.Now < end)
                    Thread.Sleep(500);
                Assert.False(File.Exists(pedido));
                Assert.True(Harness.Query("SELECT DATA_IMPRESSAO FROM NOTAS WHERE IDNOTA = ?", nota)[0].IsNull(0));
            }
            finally
            {
                Process.Start("bash", "-c 'kill $(cat \"" + lockFile + "\")'").WaitForExit();
                // The pause gives the killed service time to stop before the seeded row is
                // deleted.
                Thread.Sleep(2000);
                Harness.Exec("DELETE FROM NOTAS WHERE IDNOTA = ?", nota);
            }
        }
    }
}
