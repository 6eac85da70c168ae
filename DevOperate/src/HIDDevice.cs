/*
 * Opens a HID device through HidSharp and starts a background thread that reads input reports and
 * passes each one to the overridable HandleDataReceived. Initialise must run before Write, Read or
 * the thread can be used. It opens the stream and sizes the reports from the device's maximum
 * lengths. The read loop ends when a read returns zero or less or throws, as it does once Dispose
 * closes the stream.
 */
using System;
using System.Threading;
using HidSharp;

namespace DevOperate
{
    /// <summary>
    /// An open USB HID device (through HidSharp): reads its input reports on a thread of its own
    /// and hands each one to HandleDataReceived; writes output reports.
    /// </summary>
    public abstract class HIDDevice : IDisposable
    {
        protected HidStream Stream;
        public int InputReportLength;
        public int OutputReportLength;
        private Thread readThread;

        protected void Initialise(HidDevice device)
        {
            if (!device.TryOpen(out Stream))
                throw HIDDeviceException.GenerateError("Failed to open device " + device.DevicePath);
            // With no timeout the read thread waits for reports instead of throwing and leaving
            // its loop.
            Stream.ReadTimeout = Timeout.Infinite;
            InputReportLength = device.GetMaxInputReportLength();
            OutputReportLength = device.GetMaxOutputReportLength();
            readThread = new Thread(ReadLoop) { IsBackground = true };
            readThread.Start();
        }

        private void ReadLoop()
        {
            byte[] report = new byte[InputReportLength];
            try
            {
                while (true)
                {
                    int n = Stream.Read(report, 0, report.Length);
                    if (n <= 0)
                        break;
                    HandleDataReceived(UdpSend.GetByteData(report, 0, n));
                }
            }
            catch (Exception)
            {
                // the stream was closed (device removed or disposed)
            }
        }

        protected virtual void HandleDataReceived(byte[] oInRep)
        {
        }

        protected void Write(byte[] report)
        {
            Stream.Write(report, 0, report.Length);
        }

        protected int Read(byte[] report)
        {
            return Stream.Read(report, 0, report.Length);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool bDisposing)
        {
            if (bDisposing && Stream != null)
            {
                Stream.Dispose();
                // Clearing Stream makes a second Dispose do nothing.
                Stream = null;
            }
        }
    }
}
