using System;
using System.Globalization;
using System.IO.Ports;
using System.Text.RegularExpressions;
using System.Threading;


namespace ZalbeTro
{
    /// <summary>
    /// Bilancia Seriale: legge dalla porta seriale le righe di peso della bilancia (formato "ST,+00012.34  g":
    /// ST = stabile, US = instabile, OL = fuori portata) e le passa a ProcessNewScaleWeight; la Tara invia TareCommand.
    /// </summary>
    public class VSerialScale : VScale, IVSerialScale
    {
        /// <summary>
        /// Defaults are COM1, 9600 baud, even parity, 7 data bits and one stop bit, the same values
        /// SerialScaleSettings starts with.
        /// </summary>
        protected SerialPort _Port = new SerialPort("COM1", 9600, Parity.Even, 7, StopBits.One);
        protected Thread _ReadingThread;
        protected string _ReceivedText = "";

        /// <summary>
        /// Porta seriale della bilancia
        /// </summary>
        public SerialPort Port
        {
            get { return _Port; }
        }

        /// <summary>
        /// Codice della bilancia
        /// </summary>
        public override string ScaleCode
        {
            get { return "SerialScale"; }
        }

        /// <summary>
        /// Apre la porta, avvia la lettura e connette la bilancia
        /// </summary>
        /// <returns></returns>
        public override bool Connect()
        {
            try
            {
                if (!_Port.IsOpen)
                {
                    _Port.Open();
                }
                // Partial text from an earlier connection is dropped so it is not joined to the
                // first new line.
                _ReceivedText = "";

                //Lettura con un thread: SerialPort.DataReceived non viene lanciato da Mono su Linux
                _ReadingThread = new Thread(ReadPort);
                // A background thread, so a running reader does not keep the process alive.
                _ReadingThread.IsBackground = true;
                // Each Connect starts its own reading thread. Call Disconnect before connecting
                // again, or two threads will share _ReceivedText.
                _ReadingThread.Start();

                return base.Connect();
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }

        /// <summary>
        /// Disconnette la bilancia e chiude la porta
        /// </summary>
        /// <returns></returns>
        public override bool Disconnect()
        {
            try
            {
                if (_Port.IsOpen)
                {
                    // Closing the port first makes the ReadPort loop condition false, so the
                    // thread can end.
                    _Port.Close();
                }
                // Skipped when Disconnect runs on the reading thread, which would wait on itself.
                // Otherwise it waits at most one second.
                if ((_ReadingThread != null) && (_ReadingThread != Thread.CurrentThread))
                {
                    _ReadingThread.Join(1000);
                }
                return base.Disconnect();
            }
            catch (Exception myEx)
            {
                throw myEx;
            }
        }

        /// <summary>
        /// Invia il comando Tara alla bilancia
        /// </summary>
        /// <returns></returns>
        protected override bool SendTareToScale()
        {
            try
            {
                // Tare command is terminated with CR LF.
                _Port.Write(_TareCommand + "\r\n");
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Legge la porta finché è aperta e passa ogni riga completa a ProcessNewScaleWeight
        /// </summary>
        protected virtual void ReadPort()
        {
            while (_Port.IsOpen)
            {
                try
                {
                    // Polls every 20 ms instead of blocking on a read.
                    if (_Port.BytesToRead > 0)
                    {
                        _ReceivedText += _Port.ReadExisting();
                        int myIndex;
                        // A line ends at LF; the CR and spaces are trimmed, and text after the
                        // last LF waits for the next read. Example: "ST,+00012.34  g\r\nUS,"
                        // yields one line and keeps "US,".
                        while ((myIndex = _ReceivedText.IndexOf('\n')) >= 0)
                        {
                            string myLine = _ReceivedText.Substring(0, myIndex).Trim('\r', ' ');
                            _ReceivedText = _ReceivedText.Substring(myIndex + 1);
                            // Blank lines are skipped.
                            if (myLine != "")
                            {
                                ProcessNewScaleWeight(GetProcessNewScaleWeightArgs(myLine));
                            }
                        }
                    }
                    else
                    {
                        Thread.Sleep(20);
                    }
                }
                catch
                {
                    // Any read error, including the port closing mid-read, is swallowed, and the
                    // loop rechecks IsOpen.
                    Thread.Sleep(20);
                }
            }
        }

        /// <summary>
        /// Interpreta una riga della bilancia
        /// </summary>
        /// <param name="pLine"></param>
        /// <returns></returns>
        protected virtual ProcessNewScaleWeightArgs GetProcessNewScaleWeightArgs(string pLine)
        {
            ProcessNewScaleWeightArgs myReturn = new ProcessNewScaleWeightArgs();
            // Takes the first number in the line, with an optional sign and spaces before the
            // digits. Example: "ST,+00012.34  g" gives "+00012.34", which is 12.34 and stable.
            Match myMatch = Regex.Match(pLine, @"([-+]?)\s*(\d+(\.\d+)?)");
            // Lines starting with OL, or with no number, are marked as data errors and carry no
            // weight.
            if ((!myMatch.Success) || pLine.StartsWith("OL"))
            {
                myReturn.HasDataErrors = true;
            }
            else
            {
                string myNumber = myMatch.Groups[1].Value + myMatch.Groups[2].Value;
                // Stable only when the line starts with "ST"; any other prefix, such as US, is
                // unstable.
                myReturn = new ProcessNewScaleWeightArgs(double.Parse(myNumber, CultureInfo.InvariantCulture), pLine.StartsWith("ST"), myNumber, pLine);
            }
            // The raw line is kept for both error and valid results.
            myReturn.ScaleCompleteInformation = pLine;
            return myReturn;
        }
    }
}
