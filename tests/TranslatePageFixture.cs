/*
 * starts a Python script as a local server on a free loopback port, waits until it accepts
 * connections, then sets it as the default web proxy so web requests go through it; disposing
 * kills the process. The collection definition lets xUnit tests in the "translate page" collection
 * share one instance.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace klipboardtranslator
{
    //starts the stand-in for the Google Translate page (stubs/translate.py) and points the web requests at it as their proxy
    public class TranslatePageFixture : IDisposable
    {
        private Process prcPage;

        public TranslatePageFixture()
        {
            //a free port on this machine
            TcpListener tlFree = new TcpListener(IPAddress.Loopback, 0);
            // port 0 lets the system choose; stopping releases the port so the script can bind it
            tlFree.Start();
            int iPort = ((IPEndPoint)tlFree.LocalEndpoint).Port;
            tlFree.Stop();

            // goes four directories up from the test output directory to the stubs folder
            string strScript = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/translate.py");
            prcPage = Process.Start(new ProcessStartInfo("python3", "\"" + strScript + "\" " + iPort) { UseShellExecute = false });

            //wait until it listens
            for (int i = 0; i < 100; i++)
            {
                // up to 100 tries 100 ms apart, about 10 seconds; if none connects the loop just
                // ends and the proxy is still set
                try
                {
                    new TcpClient("127.0.0.1", iPort).Close();
                    break;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + iPort);
        }

        public void Dispose()
        {
            prcPage.Kill();
        }
    }

    [CollectionDefinition("translate page")]
    public class TranslatePageCollection : ICollectionFixture<TranslatePageFixture>
    {
    }
}
