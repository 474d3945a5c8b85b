/*
 * Sends raw text to a printer on a local port, choosing the transport from the port name's prefix.
 * Names starting with LPT go through ParallelPort, and names starting with COM go through a
 * SerialPort with its default settings. Any other name throws NotImplementedException.
 */
using ZenroVan.DataAccess.Utils;
using System;
using System.IO.Ports;

namespace ZenroVan.DataAccess.Printing
{
    internal class DirectPrinter : IPrinter
    {
        private readonly string _printingPort;

        public DirectPrinter(string printingPortName)
        {
            _printingPort = printingPortName;
        }

        public void Print(string textToPrint)
        {
            // The prefix test is case-sensitive, so "COM3" opens a serial port while "com3" falls
            // through to the exception.
            if (_printingPort.StartsWith("LPT"))
            {
                using var printer = new ParallelPort(_printingPort);
                printer.Open();
                printer.Write(textToPrint);
                printer.Close();
                printer.Dispose();
            }
            else if (_printingPort.StartsWith("COM"))
            {
                using var printer = new SerialPort(_printingPort);
                
                printer.Open();
                printer.Write(textToPrint);
                printer.Close();
                printer.Dispose();
            }
            else
            {
                throw new NotImplementedException("Cannot complete the operation, the printing port is not supported");
            }

        }
    }
}
