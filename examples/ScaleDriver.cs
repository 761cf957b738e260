using System;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using ZalbeTro;

namespace Examples
{
    /// <summary>
    /// The host's part for the 007 scale driver, as 006 does it: picks the serial scale with SerialScalePluginSelector,
    /// connects, shows the readings, tares, waits for a steady weight, disconnects.
    /// Args: &lt;port, e.g. COM5&gt;.
    /// </summary>
    public static class ScaleDriver
    {
        public static int Run(string[] args)
        {
            PtyModemLines.Ensure();
            SerialScalePluginSelector selector = new SerialScalePluginSelector();
            selector.SetSelectedScale(selector.GetAvailableScales().First(p => p.Scale.ScaleCode == "SerialScale"), true);
            selector.SerialScaleSettings.PortName = args.Length > 0 ? args[0] : "COM1";
            selector.SerialScaleSettings.Parity = Parity.None;
            selector.SerialScaleSettings.DataBits = 8;
            VSerialScale scale = selector.GetSelectedScale();
            scale.ScaleStatusChanged += (s, a) => Console.WriteLine("status: " + a.Status);
            scale.WeightReceived += (s, a) => Console.WriteLine("weight: " + a.PCWeight + " g" + (a.IsSteady ? " steady" : ""));
            if (!scale.Connect())
            {
                Console.WriteLine("scale not connected");
                return 1;
            }
            Thread.Sleep(1000);
            Console.WriteLine("tare: " + scale.Tare());
            Console.WriteLine("steady weight: " + scale.GetSteadyWeight().PCWeight + " g");
            scale.Disconnect();
            return 0;
        }
    }
}
