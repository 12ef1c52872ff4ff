/*
 * Finds a serial port by probing every port name with a command and accepting the first reply that
 * passes a test. Each port is opened with SerialPort's default settings, written to, read after
 * 100 ms, and closed unless accepted. The accepted port is returned still open, and null means no
 * port matched.
 */
using System;
using System.IO.Ports;

namespace ALMETO.Core {
    public static class SerialPortHelper {

        #region Public Methods

        public static SerialPort DiscoverPort(string command, string response) {
            return DiscoverPort(command, n => n == response);
        }

        public static SerialPort DiscoverPort(string command, Func<string, bool> predicate) {
            string[] ports = SerialPort.GetPortNames();
            SerialPort port = null;
            string response = String.Empty;
            foreach (var portName in ports) {
                try {
                    port = new SerialPort(portName);
                    port.Open();
                    port.Write(command);
                    System.Threading.Thread.Sleep(100);
                    // ReadExisting takes only what arrived within the 100 ms pause, so a reply
                    // still in transit fails the test.
                    response = port.ReadExisting();
                    if (predicate(response)) {
                        return port;
                    } else {
                        port.Close();
                    }
                } catch (Exception ex) {
                    // A port that cannot be opened or written is logged, closed and skipped.
                    Console.WriteLine(ex.ToString());
                    port?.Close();
                }
            }
            return null;
        }

        #endregion
    }
}
