using System;
using System.IO;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;

namespace ZenroVan.DataAccess.Utils
{
    public class ParallelPort : IDisposable
    {
        private SafeFileHandle _objSafeFileHandleLPTPort = null;
        private FileStream _objFileStreamLPTPort = null;

        // Apelam biblioteca kernel "CreateFile".
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern SafeFileHandle CreateFile(string lpFileName, FileAccess dwDesiredAccess, FileShare dwShareMode, int lpSecurityAttributes,
                FileMode dwCreationDisposition, int dwFlagsAndAttributes, IntPtr hTemplateFile);


        // Constructor va primi un string cu calea la portul paralel (de obicei e "LPT...")
        public ParallelPort(string p_strPortName)
        {
            _objSafeFileHandleLPTPort = CreateFile(p_strPortName, FileAccess.ReadWrite, FileShare.ReadWrite, 0, FileMode.Open, 0, IntPtr.Zero);
            if (_objSafeFileHandleLPTPort.IsInvalid)
            {
                Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
            }
        }

        // Metoda de deschidere a portului
        public void Open()
        {
            _objFileStreamLPTPort = new FileStream(_objSafeFileHandleLPTPort, FileAccess.ReadWrite);
        }

        // Metoda de scriere pe portul paralel
        public void Write(string p_strOutput)
        {
            _objFileStreamLPTPort.Write(System.Text.Encoding.ASCII.GetBytes(p_strOutput), 0, System.Text.Encoding.ASCII.GetBytes(p_strOutput).Length);
        }

        // Metoda de inchidere a portului deschis
        public void Close()
        {
            _objFileStreamLPTPort.Flush();
            _objFileStreamLPTPort.Close();
        }
        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            _objFileStreamLPTPort?.Dispose();
            _objSafeFileHandleLPTPort.Close();
            _objSafeFileHandleLPTPort.Dispose();
        }
    }
}
