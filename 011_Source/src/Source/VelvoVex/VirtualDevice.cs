/*
 * Handler delegates for device events: status refreshes, slave connection changes, starting to
 * dispense after a can sensor read, over-dispensing, PLC button presses and can placement.
 */
using System;
using SelbeBex;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Drawing.Printing;
using System.Drawing.Design;
using System.Runtime.InteropServices;// for dll
using System.IO.Ports;

using System.Net.Sockets;
using System.Xml.Serialization;
using System.Xml.XPath;
using HERO_Translater;

namespace VelvoVex
{
    #region Delegates
    public delegate void StatusRefreshedEventHandler(object sender, StatusRefreshedEventArgs e);
    public delegate void SlaveConnectionChangedEventHandler(object sender, SlaveConnectionChangedEventArgs e);
    /// <summary>
    /// This delegate and ManagePLCButtonPressed take plain EventArgs, so handlers receive no data
    /// beyond the sender.
    /// </summary>
    public delegate void StartDispensingAfterReadCanSensorEventHandler(object sender, EventArgs e);
    public delegate void OverDispensedEventHandler(object sender, OverDispensedEventArgs e);
    public delegate void ManagePLCButtonPressedEventHandler(object sender, EventArgs e);
    public delegate void PlaceCanEventHandler(object sender, PlaceCanEventArgs e);
    #endregion
}
